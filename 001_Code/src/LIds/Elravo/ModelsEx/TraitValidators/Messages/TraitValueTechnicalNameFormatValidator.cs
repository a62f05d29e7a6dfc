/*
 * Exposes one Caption constant whose value is the containing path with the first LIds segment
 * removed.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
    public static class TraitValueTechnicalNameFormatValidator
    {
        public static class ContextMessage
        {
            public const string Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueTechnicalNameFormatValidator.ContextMessage.Caption";
        }
    }
}
