/*
 * Provides one Caption key whose text copies the dotted type path after the LIds namespace
 * segment.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
    public static class TraitValueTechnicalNameUniqueValidator
    {
        public static class ContextMessage
        {
            public const string Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueTechnicalNameUniqueValidator.ContextMessage.Caption";
        }
    }
}
