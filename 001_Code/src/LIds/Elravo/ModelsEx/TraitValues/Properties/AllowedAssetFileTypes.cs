/*
 * Defines Caption and Description keys, each string being the class path plus the member's own
 * name.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class AllowedAssetFileTypes
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.AllowedAssetFileTypes.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.AllowedAssetFileTypes.Description";
    }
}
