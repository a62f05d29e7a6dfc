/*
 * Holds Caption and Description keys, each value ending in the class and member name.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class LocalizedName
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.LocalizedName.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.LocalizedName.Description";
    }
}
