/*
 * Declares Caption, Description and PlaceHolder keys, each string being the class path with the
 * member name appended.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class Value
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.Value.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.Value.Description";
        public const string PlaceHolder = "Elravo.ModelsEx.TraitValues.Properties.Value.PlaceHolder";
    }
}
