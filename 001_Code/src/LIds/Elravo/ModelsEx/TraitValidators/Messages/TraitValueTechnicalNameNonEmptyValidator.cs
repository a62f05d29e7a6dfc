/*
 * Declares a Caption key string built from the namespace, class names and member name, minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
    public static class TraitValueTechnicalNameNonEmptyValidator
    {
        public static class ContextMessage
        {
            public const string Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueTechnicalNameNonEmptyValidator.ContextMessage.Caption";
        }
    }
}
