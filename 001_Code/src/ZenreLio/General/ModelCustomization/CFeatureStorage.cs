using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.General.ModelCustomization
{
  public class CFeatureStorage
  {
    public const string FeatureStorageProperty = "FeatureStorage";
    
    /// <summary>
    /// Returns a property schema of FeatureStorage based on property. May return null in certain situations. 
    /// </summary>
    public static PropertySchema GetProperty(BaseModel aModel)
    {
      ICFeatureStorage model = aModel as ICFeatureStorage;
      // Index 1 is hardcoded and must stay equal to Properties.FeatureStorage; a model that is not
      // ICFeatureStorage yields null.
      return (PropertySchema)model?.FeatureStorageInterfaceSchema.Properties[1];
    }
    
    /// <summary>
    /// Possible properties of FeatureStorage.
    /// </summary>
    public enum Properties
    {
      FeatureStorage = 1,
    }
  }
}
