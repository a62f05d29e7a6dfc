/*
 * Holds a single Caption key that matches this class path without LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class AllAssets
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.AllAssets.Caption";
    }
}
