/*
 * Declares two string keys, Caption and Description, that mirror their own declaration path.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class IsMandatory
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.IsMandatory.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.IsMandatory.Description";
    }
}
