/*
 * Defines Info, Caption and Description keys, each being the dotted class path without LIds
 * followed by the member name.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class AllowedAssets
    {
        public const string Info = "Elravo.ModelsEx.TraitValues.Properties.AllowedAssets.Info";
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.AllowedAssets.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.AllowedAssets.Description";
    }
}
