/*
 * Resolves a property of a model's comment interface to its schema entry by enum value.
 */
namespace ZenreLio.General
{
  using ZenreLio.Story.Tools;
  using ModelFramework;
  using ModelFramework.Schema;
  
  public static class CComment
  {
    public const string CreatedByProperty = "CreatedBy";
    public const string CreatedOnProperty = "CreatedOn";

    public enum Properties
    {
      CreatedBy = 1,
      CreatedOn = 2,
    }

    /// <summary>
    /// Returns null when the model is not ICComment; otherwise CreatedOn looks up Properties[2] in
    /// the comment interface schema.
    /// </summary>
    public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
    {
      ICComment lInterface = aModel as ICComment;
      return lInterface == null ? (PropertySchema) null : lInterface.CommentInterfaceSchema.Properties[(int)aProperty]; 
    }
  }
}
