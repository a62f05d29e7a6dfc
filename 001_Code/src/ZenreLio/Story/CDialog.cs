/*
 * Exposes the AttachmentsStripSplitHeight property name as a string and as an enum number, and
 * looks up its schema entry on models that implement ICDialog.
 */
namespace ZenreLio.Story
{
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Schema;
    using ZenreLio.General.ModelCustomization;
    using Elravo.Tools.StaticUtils;
    using System.Dynamic;

    public static class CDialog
    {
        public const string AttachmentsStripSplitHeightProperty = "AttachmentsStripSplitHeight";

        public enum Properties
        {
            AttachmentsStripSplitHeight = 1,
        }

        public static PropertySchema GetProperty(BaseModel aModel)
        {
            ICDialog iDialog = (aModel as ICDialog);
            // A null model, or one not implementing ICDialog, yields null; otherwise entry 1 is
            // returned, the same number as Properties.AttachmentsStripSplitHeight.
            return (iDialog == null ? null : iDialog.DialogInterfaceSchema.Properties[1]);
        }
    }
}
