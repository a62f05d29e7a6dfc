using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.General.ModelCustomization
{
  public class CFeatureStorageModel
  {
    public const string OriginTemplateProperty = "OriginTemplate";
    public const string CachedOriginTemplateTechnicalNameProperty = "CachedOriginTemplateTechnicalName";
    public const string ValueOverridesProperty = "ValueOverrides";
    
    /// <summary>
    /// Returns a property schema of FeatureStorageModel based on property. May return null in certain situations. 
    /// </summary>
    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      ICFeatureStorageModel model = aModel as ICFeatureStorageModel;
      // The enum value is the schema property index, so its numbering must match the interface
      // schema's order; other model types give null.
      return (PropertySchema)model?.FeatureStorageModelInterfaceSchema.Properties[(int)aProperty];
    }
    
    /// <summary>
    /// Possible properties of FeatureStorageModel.
    /// </summary>
    public enum Properties
    {
      /// <summary>
      /// Numbering starts at 1 because these values are used as indices.
      /// </summary>
      OriginTemplate = 1,
      CachedOriginTemplateTechnicalName = 2,
      ValueOverrides = 3,
    }
  }
}
