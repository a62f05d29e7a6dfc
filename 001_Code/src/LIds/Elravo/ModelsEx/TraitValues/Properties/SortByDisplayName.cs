/*
 * Holds Caption and Description key strings, each built from this class path and member name.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class SortByDisplayName
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.SortByDisplayName.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.SortByDisplayName.Description";
    }
}
