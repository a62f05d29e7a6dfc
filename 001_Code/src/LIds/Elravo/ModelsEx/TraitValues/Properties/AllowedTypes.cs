/*
 * Holds Info, Caption and Description keys plus two nested groups, SelectAll and UnselectAll, each
 * with its own Caption and Description whose strings add the nested class name to the path.
 */
namespace LIds.Elravo.ModelsEx.TraitValues.Properties
{
    public static class AllowedTypes
    {
        public const string Info = "Elravo.ModelsEx.TraitValues.Properties.AllowedTypes.Info";
        public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.AllowedTypes.Caption";
        public const string Description = "Elravo.ModelsEx.TraitValues.Properties.AllowedTypes.Description";

        /// <summary>
        /// Const strings are copied into calling code at compile time, so any edit to these values
        /// needs dependent assemblies rebuilt.
        /// </summary>
        public static class SelectAll
        {
            public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.AllowedTypes.SelectAll.Caption";
            public const string Description = "Elravo.ModelsEx.TraitValues.Properties.AllowedTypes.SelectAll.Description";
        }

        public static class UnselectAll
        {
            public const string Caption = "Elravo.ModelsEx.TraitValues.Properties.AllowedTypes.UnselectAll.Caption";
            public const string Description = "Elravo.ModelsEx.TraitValues.Properties.AllowedTypes.UnselectAll.Description";
        }
    }
}
