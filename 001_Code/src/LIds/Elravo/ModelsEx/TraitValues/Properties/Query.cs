/*
 * Holds two key strings, each value ending in exactly its own member name.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class Query
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.Query.Caption";
        public const string Descriptioon = "Elravo.ModelsEx.TraitValues.Properties.Query.Descriptioon";
    }
}
