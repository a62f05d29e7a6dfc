/*
 * Supplies Caption and Description keys that repeat this class path and member name.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class MinPrecision
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.MinPrecision.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.MinPrecision.Description";
    }
}
