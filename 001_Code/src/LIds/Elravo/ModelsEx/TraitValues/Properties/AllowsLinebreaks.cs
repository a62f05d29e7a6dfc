/*
 * Defines Caption and Description key strings that end in the class and member names.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class AllowsLinebreaks
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.AllowsLinebreaks.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.AllowsLinebreaks.Description";
    }
}
