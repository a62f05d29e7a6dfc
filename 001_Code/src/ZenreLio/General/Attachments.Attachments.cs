/*
 * Looks up the Attachments property schema of a model that implements ICAttachments, and returns
 * null for any other model; enum value 1 is the schema index.
 */
namespace ZenreLio.General
{
  using Elravo.ModelFramework;
  using Elravo.ModelFramework.Schema;

  public class CAttachments
  {
    public const string AttachmentsProperty = "Attachments";

    public static PropertySchema GetProperty(BaseModel aModel)
    {
      ICAttachments model = aModel as ICAttachments;
      return model == null ? null : (PropertySchema)model.AttachmentsInterfaceSchema.Properties[(int)Properties.Attachments];
    }

    public enum Properties
    {
      Attachments = 1,
    }
  }
}
