using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;

namespace ZenreLio.General.ModelCustomization
{
  public class CFeatureOverride
  {
    public const string FeatureLayerProperty = "FeatureLayer";
    
    /// <summary>
    /// Returns a property schema of FeatureOverride based on property. May return null in certain situations. 
    /// </summary>
    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      ICFeatureOverride model = aModel as ICFeatureOverride;
      // The enum value is used directly as the schema property index, so renumbering Properties
      // changes which schema is returned; other model types give null.
      return (PropertySchema)model?.FeatureOverrideInterfaceSchema.Properties[(int)aProperty];
    }
    
    public const string BaseFeatureProperty = "BaseFeature";
    
    /// <summary>
    /// Possible properties of FeatureOverride.
    /// </summary>
    public enum Properties
    {
      FeatureLayer = 1,
      BaseFeature = 2,
    }
  }
}
