/*
 * Holds the property-name constants for a feature blueprint and a lookup that maps a Properties
 * enum value to the matching entry in the interface schema.
 */
#region

using Elravo.Model.Serialization;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.ChildrenSync;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Tap;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;

#endregion

namespace ZenreLio.General.ModelCustomization
{
  public static class CFeatureBlueprint
  {
    #region Members

    public const string FeatureTypeProperty = "FeatureType";
    public const string TraitPositionsProperty = "TraitPositions";
    public const string ChildrenInfosProperty = "ChildrenInfos";

    #endregion

    #region Methods

    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      var ifb = aModel as ICFeatureBlueprint;
      // The enum value is used directly as the index into the schema properties. Models not
      // implementing ICFeatureBlueprint give null.
      return ifb != null ? ifb.FeatureBlueprintInterfaceSchema.Properties[(int) aProperty] : null;
    }

    #endregion

    public enum Properties
    {
      FeatureType = 1,
      TraitPositions = 2,
      ChildrenInfos = 3
    }
  }
}
