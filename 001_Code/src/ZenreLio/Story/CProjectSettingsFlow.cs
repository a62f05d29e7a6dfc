/*
 * Holds the property names, numeric ids and interface id of the project settings flow interface,
 * and looks up a property's schema on any model that implements that interface.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;

namespace ZenreLio.Story
{
    public class CProjectSettingsFlow
    {
        #region enums

        /// <summary>
        /// Numbering starts at 1, so GridSize is 1 and BuiltInScriptSupport is 6, which matches
        /// ProjectSettingsFlow.PropertyID.
        /// </summary>
        public enum Properties
        {
            GridSize = 1,
            GridSizeEnforced,
            SpacingVertical,
            SpacingHorizontal,
            SpacingEnforced,
            BuiltInScriptSupport,
        }

        /// <summary>
        /// The value matches ProjectSettingsFlow.PropertyInterfaceID.
        /// </summary>
        public const ushort InterfaceId = 55;

        /// <summary>
        /// These strings are the property names passed to the custodian in ProjectSettingsFlow's
        /// setters.
        /// </summary>
        public const string GridSizeProperty = "GridSize";
        public const string GridSizeEnforcedProperty = "GridSizeEnforced";
        public const string SpacingVerticalProperty = "SpacingVertical";
        public const string SpacingHorizontalProperty = "SpacingHorizontal";
        public const string SpacingEnforcedProperty = "SpacingEnforced";
        public const string BuiltInScriptSupportProperty = "BuiltInScriptSupport";

        public static  PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
        {
            ICProjectSettingsFlow lInterface = aModel as ICProjectSettingsFlow;
            // The enum value is used directly as the index, so SpacingVertical reads
            // Properties[3]. Reordering the enum changes which schema entry is returned, and a
            // model without the interface returns null.
            return lInterface == null ? null : (PropertySchema)lInterface.ProjectSettingsFlowInterfaceSchema.Properties[(int)aProperty];
        }
        #endregion
    }
}
