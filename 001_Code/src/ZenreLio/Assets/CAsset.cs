/*
 * Resolves a property of a model's asset interface to its schema entry by enum value.
 */
namespace ZenreLio.Assets
{
  using ZenreLio.Story.Tools;
  using ModelFramework;
  using ModelFramework.Schema;
  
  public static class CAsset
  {
    public const string AssetFilenameProperty = "AssetFilename";
    public const string OriginalSourceProperty = "OriginalSource";
    public const string CopySourceProperty = "CopySource";

    public enum Properties
    {
      AssetFilename = 1,
      OriginalSource = 2,
      CopySource = 3,
    }

    /// <summary>
    /// Returns null for models that are not ICAsset; otherwise the enum's number is the lookup key,
    /// so CopySource reads Properties[3].
    /// </summary>
    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      ICAsset lInterface = aModel as ICAsset;
      return lInterface == null ? (PropertySchema) null : lInterface.AssetInterfaceSchema.Properties[(int)aProperty]; 
    }
  }
}
