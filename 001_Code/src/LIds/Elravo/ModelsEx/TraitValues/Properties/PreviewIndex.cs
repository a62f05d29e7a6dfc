/*
 * Provides Caption and Description key strings that follow the namespace, class and member
 * pattern.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class PreviewIndex
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.PreviewIndex.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.PreviewIndex.Description";
    }
}
