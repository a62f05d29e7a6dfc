/*
 * Declares three keys, Caption, Description and PlaceHolder, whose values each reproduce the
 * namespace, class and member path without LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class MaxReferenceCount
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.MaxReferenceCount.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.MaxReferenceCount.Description";
        public const string PlaceHolder = "Elravo.ModelsEx.TraitValues.Properties.MaxReferenceCount.PlaceHolder";
    }
}
