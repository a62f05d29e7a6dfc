/*
 * Holds Caption and Description keys matching the dotted path of each constant.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class Unit
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.Unit.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.Unit.Description";
    }
}
