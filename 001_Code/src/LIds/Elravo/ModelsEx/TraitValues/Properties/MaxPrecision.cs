/*
 * Provides Caption and Description key strings whose text follows this class's dotted path.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class MaxPrecision
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.MaxPrecision.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.MaxPrecision.Description";
    }
}
