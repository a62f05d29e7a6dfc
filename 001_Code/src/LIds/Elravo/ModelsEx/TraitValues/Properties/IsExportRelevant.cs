/*
 * Defines Caption and Description keys whose values equal each constant's dotted path minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class IsExportRelevant
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.IsExportRelevant.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.IsExportRelevant.Description";
    }
}
