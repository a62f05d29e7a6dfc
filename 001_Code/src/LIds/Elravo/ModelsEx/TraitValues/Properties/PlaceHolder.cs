/*
 * Holds Caption and Description keys for the PlaceHolder class, each ending in the member name.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class PlaceHolder
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.PlaceHolder.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.PlaceHolder.Description";
    }
}
