/*
 * Holds Caption and Description keys, each value being the fully qualified member name minus LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class DisplayAsCombobox
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.DisplayAsCombobox.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.DisplayAsCombobox.Description";
    }
}
