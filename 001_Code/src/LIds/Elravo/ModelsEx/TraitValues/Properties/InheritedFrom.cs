/*
 * Holds only a Caption key, and no Description key is defined here.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class InheritedFrom
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.InheritedFrom.Caption";
    }
}
