/*
 * Defines Caption and Description keys, each value being the constant's path with LIds dropped.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class TechnicalName
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.TechnicalName.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.TechnicalName.Description";
    }
}
