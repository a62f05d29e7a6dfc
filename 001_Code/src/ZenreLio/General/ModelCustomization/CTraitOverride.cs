/*
 * Gives the property-name constants of the trait override interface and looks up a property's
 * schema by its enum member. The lookup works only for models that implement ICTraitOverride.
 */
using System.Windows;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Utils;
using Elravo.LayeredTraits;

namespace ZenreLio.General.ModelCustomization
{
  public class CTraitOverride
  {
    public const string TraitLayerProperty = "TraitLayer";
    public const string BaseTraitProperty = "BaseTrait";
    public const string MetaDatasProperty = "MetaDatas";
    public enum Properties
    {
      TraitLayer = 1,
      BaseTrait,
      MetaDatas,
    }

    /// <summary>
    /// The enum value is the index into the interface schema's Properties, so TraitLayer reads
    /// index 1 and MetaDatas index 3. Any other model type gets null.
    /// </summary>
    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      var lInterface = aModel as ICTraitOverride;
      return lInterface == null ? null : lInterface.TraitOverrideInterfaceSchema.Properties[(int)aProperty];
    }
  }
}
