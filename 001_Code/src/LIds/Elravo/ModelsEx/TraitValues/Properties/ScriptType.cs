/*
 * Declares Caption and Description keys whose text mirrors the path to each constant.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class ScriptType
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.ScriptType.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.ScriptType.Description";
    }
}
