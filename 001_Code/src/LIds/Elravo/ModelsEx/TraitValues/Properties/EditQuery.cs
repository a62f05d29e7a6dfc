/*
 * Holds two key strings, Caption and Description, that follow the same dotted path pattern.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class EditQuery
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.EditQuery.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.EditQuery.Description";
    }
}
