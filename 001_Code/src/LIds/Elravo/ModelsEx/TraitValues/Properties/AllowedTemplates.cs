/*
 * Groups Caption and Description key strings under this class, each ending in its member name.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class AllowedTemplates
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.AllowedTemplates.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.AllowedTemplates.Description";
    }
}
