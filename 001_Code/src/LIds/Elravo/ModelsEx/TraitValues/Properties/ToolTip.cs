/*
 * Supplies Caption and Description string keys that mirror their namespace, class and member
 * names.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class ToolTip
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.ToolTip.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.ToolTip.Description";
    }
}
