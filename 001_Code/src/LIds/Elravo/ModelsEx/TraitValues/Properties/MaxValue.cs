/*
 * Defines Caption, Description and PlaceHolder keys, each string naming its own constant through
 * the dotted path after LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class MaxValue
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.MaxValue.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.MaxValue.Description";
        public const string PlaceHolder = "Elravo.ModelsEx.TraitValues.Properties.MaxValue.PlaceHolder";
    }
}
