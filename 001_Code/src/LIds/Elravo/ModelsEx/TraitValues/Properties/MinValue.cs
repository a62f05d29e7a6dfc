/*
 * Declares Caption, Description and PlaceHolder constants, each value mirroring the constant's own
 * path minus the LIds segment.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class MinValue
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.MinValue.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.MinValue.Description";
        public const string PlaceHolder = "Elravo.ModelsEx.TraitValues.Properties.MinValue.PlaceHolder";
    }
}
