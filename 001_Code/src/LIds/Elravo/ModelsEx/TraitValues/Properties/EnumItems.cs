/*
 * Defines Caption and Description keys, each string being the member's path after the LIds
 * segment.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class EnumItems
    {
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.EnumItems.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.EnumItems.Description";
    }
}
