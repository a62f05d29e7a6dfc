/*
 * Holds one Caption key string written out by hand, so renaming the classes does not change it.
 */
namespace LIds.Elravo.ModelsEx.TraitValidators.Messages
{
    public static class TraitValueTechnicalNameReservedValidator
    {
        public static class ContextMessage
        {
            public const string Caption = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueTechnicalNameReservedValidator.ContextMessage.Caption";
        }
    }
}
