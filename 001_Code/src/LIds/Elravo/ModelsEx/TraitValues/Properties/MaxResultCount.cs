/*
 * Holds Caption, Description and PlaceHolder key strings, where every value is this class path
 * followed by the matching member name.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class MaxResultCount
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.MaxResultCount.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.MaxResultCount.Description";
        public const string PlaceHolder = "Elravo.ModelsEx.TraitValues.Properties.MaxResultCount.PlaceHolder";
    }
}
