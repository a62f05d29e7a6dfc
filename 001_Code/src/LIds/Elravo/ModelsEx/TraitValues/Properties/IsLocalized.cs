/*
 * Supplies Caption and Description key strings built from the namespace, class and member names.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class IsLocalized
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.IsLocalized.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.IsLocalized.Description";
    }
}
