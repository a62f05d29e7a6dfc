/*
 * Holds the Caption and Description lookup keys, each its own qualified name without the LIds
 * prefix.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class Definition
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.Definition.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.Definition.Description";
    }
}
