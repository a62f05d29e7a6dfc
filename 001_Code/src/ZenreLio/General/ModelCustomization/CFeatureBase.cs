using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;

namespace ZenreLio.General.ModelCustomization
{
  public class CFeatureBase
  {
    public const string TraitsProperty = "Traits";
    
    /// <summary>
    /// Returns a property schema of FeatureBase based on property. May return null in certain situations. 
    /// </summary>
    public static PropertySchema GetProperty(BaseModel aModel)
    {
      ICFeatureBase model = aModel as ICFeatureBase;
      // Index 1 is hardcoded and must stay equal to Properties.Traits; a model that is not
      // ICFeatureBase yields null.
      return (PropertySchema)model?.FeatureBaseInterfaceSchema.Properties[1];
    }

    /// <summary>
    /// Possible properties of FeatureBase.
    /// </summary>
    public enum Properties
    {
      Traits = 1,
    }
  }
}
