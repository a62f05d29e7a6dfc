/*
 * Defines one string key, Caption, whose text equals its nested class path without the LIds
 * prefix.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
    public static class TraitValueLocalizedNameNonEmptyValidator
    {
        public static class ContextMessage
        {
            public const string Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueLocalizedNameNonEmptyValidator.ContextMessage.Caption";
        }
    }
}
