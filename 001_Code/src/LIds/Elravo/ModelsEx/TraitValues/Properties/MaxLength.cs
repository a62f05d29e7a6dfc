/*
 * Defines Caption, Description and PlaceHolder keys, each string being the class path with its
 * member name appended and LIds omitted.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class MaxLength
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.MaxLength.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.MaxLength.Description";
        public const string PlaceHolder = "Elravo.ModelsEx.TraitValues.Properties.MaxLength.PlaceHolder";
    }
}
