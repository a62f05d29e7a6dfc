/*
 * Declares Caption and Description constants whose strings repeat the dotted path to each
 * constant, with LIds omitted.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class DisplayThousandsSeparator
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.DisplayThousandsSeparator.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.DisplayThousandsSeparator.Description";
    }
}
