/*
 * Supplies a single Caption key whose text mirrors the namespace, class and member path, with LIds
 * excluded.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
    public static class TraitValueLocalizedNameUniqueValidator
    {
        public static class ContextMessage
        {
            public const string Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueLocalizedNameUniqueValidator.ContextMessage.Caption";
        }
    }
}
