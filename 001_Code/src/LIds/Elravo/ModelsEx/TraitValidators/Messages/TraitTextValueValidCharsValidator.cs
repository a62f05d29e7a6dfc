/*
 * Defines one string key whose text spells out this nested class path without the leading LIds
 * segment.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
    public static class TraitTextValueValidCharsValidator
    {
        public static class ContextMessage
        {
            public const string Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitTextValueValidCharsValidator.ContextMessage.Caption";
        }
    }
}
