/*
 * Defines three key strings, Caption, Description and PlaceHolder, each being the dotted class
 * path plus member name without LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class Precision
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.Precision.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.Precision.Description";
        public const string PlaceHolder = "Elravo.ModelsEx.TraitValues.Properties.Precision.PlaceHolder";
    }
}
