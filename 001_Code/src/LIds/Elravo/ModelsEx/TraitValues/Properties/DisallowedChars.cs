/*
 * Holds two string keys, Caption and Description, each formed from the namespace path, class and
 * member.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class DisallowedChars
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.DisallowedChars.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.DisallowedChars.Description";
    }
}
