/*
 * Provides Caption and Description key strings that echo this class path without LIds.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class EditEnum
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.EditEnum.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.EditEnum.Description";
    }
}
