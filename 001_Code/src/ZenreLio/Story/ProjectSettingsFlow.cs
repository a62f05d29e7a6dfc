/*
 * A diagram item that holds the flow editor's project settings: grid size, vertical and horizontal
 * spacing, whether each is enforced, and built-in script support, plus a display name. Every
 * setter hands the old value, the new value and a field-writing callback to
 * Custodians.Instance.SettingValue under the name defined in CProjectSettingsFlow, so a field
 * changes only through that callback. Its schema getters return static fields shared by all
 * instances, and the type info is resolved once per type.
 */
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Attributes;
using Elravo.Tools.StaticUtils;
using Elravo.ModelFramework;
using System.ComponentModel;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Custodian;
using ZenreLio.General.ProjectSettings;

namespace ZenreLio.Story
{
    [Version(2)]
    [ClassId(79)]
    [DisplayNameByApplication]
    public sealed class ProjectSettingsFlow: DiagramItem, IProjectSettingsFlow
    {
        /// <summary>
        /// The value 6 equals CProjectSettingsFlow.Properties.BuiltInScriptSupport, and the
        /// interface id 55 on the next line equals CProjectSettingsFlow.InterfaceId.
        /// </summary>
        public enum PropertyID : ushort { BuiltInScriptSupport = 6 }          // ICProjectSettingsFlow [PropertyId]
        public enum PropertyInterfaceID : ushort { BuiltInScriptSupport = 55 } // ICProjectSettingsFlow [InterfaceId]

        #region fields 

        /// <summary>
        /// These static schema fields start as null, and their getters below return whatever they
        /// hold, for every instance alike.
        /// </summary>
        private static IClassSchema sClassSchema = null;
        private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
        private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
        private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
        private static IInterfaceSchema sShortIdInterfaceSchema = null;
        private static IInterfaceSchema sProjectSettingsFlowInterfaceSchema = null;
        /// <summary>
        /// This is resolved once, when the type is initialized, and is shared by the TypeInfo and
        /// StaticTypeInfo getters.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(ProjectSettingsFlow));

        private string mDisplayName = string.Empty;

        #region Aspect ProjectSettingsFlow
        /// <summary>
        /// The defaults that a new instance starts with are a 25 grid size, 50 vertical and
        /// horizontal spacing, no enforcement and built-in script support switched on.
        /// </summary>
        private float mGridSize = 25.0f;                        // CProjectSettingsFlow.GridSizeProperty
        private bool mGridSizeEnforced = false;					// CProjectSettingsFlow.GridSizeEnforcedProperty
        private float mSpacingVertical = 50.0f;                  // CProjectSettingsFlow.SpacingVerticalProperty
        private float mSpacingHorizontal = 50.0f;					// CProjectSettingsFlow.SpacingHorizontalProperty
        private bool mSpacingEnforced = false;					// CProjectSettingsFlow.SpacingEnforcedProperty
        private bool mBuiltInScriptSupport = true;				// CProjectSettingsFlow.BuiltInScriptSupportProperty
        #endregion Aspect ProjectSettingsFlow

        #endregion
        #region properties

        public float GridSize
        {
            get { return mGridSize; }
            set
            {
                // The custodian receives the property name, the current field value and the new
                // value. The lambda is what actually writes mGridSize, so assigning the field
                // directly would skip the custodian.
                Custodians.Instance.SettingValue(this, CProjectSettingsFlow.GridSizeProperty, mGridSize, value, aVal => mGridSize = aVal );
            }
        }

        public bool GridSizeEnforced
        {
            get { return mGridSizeEnforced; }
            set
            {
                Custodians.Instance.SettingValue(this, CProjectSettingsFlow.GridSizeEnforcedProperty, mGridSizeEnforced, value, aVal => mGridSizeEnforced = aVal);
            }
        }

        public float SpacingVertical
        {
            get { return mSpacingVertical; }
            set
            {
                Custodians.Instance.SettingValue(this, CProjectSettingsFlow.SpacingVerticalProperty, mSpacingVertical, value, aVal => mSpacingVertical = aVal);
            }
        }

        public float SpacingHorizontal
        {
            get { return mSpacingHorizontal; }
            set
            {
                Custodians.Instance.SettingValue(this, CProjectSettingsFlow.SpacingHorizontalProperty, mSpacingHorizontal, value, aVal => mSpacingHorizontal = aVal);
            }
        }

        public bool SpacingEnforced
        {
            get { return mSpacingEnforced; }
            set
            {
                Custodians.Instance.SettingValue(this, CProjectSettingsFlow.SpacingEnforcedProperty, mSpacingEnforced, value, aVal => mSpacingEnforced = aVal);
            }
        }

        public bool BuiltInScriptSupport
        {
            get { return mBuiltInScriptSupport; }
            set
            {
                // The property name comes from CProjectSettingsFlow.BuiltInScriptSupportProperty.
                // It has to match that constant for CProjectSettingsFlow.GetProperty and the
                // custodian to refer to the same property.
                Custodians.Instance.SettingValue(this, CProjectSettingsFlow.BuiltInScriptSupportProperty, mBuiltInScriptSupport, value, aVal => mBuiltInScriptSupport = aVal);
            }
        }


        public override string DisplayName
        {
            get { return mDisplayName; }
            set
            {
                // Unlike the aspect properties, the name here is a literal "DisplayName" rather
                // than a CProjectSettingsFlow constant.
                Custodians.Instance.SettingValue(this, "DisplayName", mDisplayName, value,
                aVal =>
                {
                    mDisplayName = aVal;
                });
            }
        }


        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get { return sClassSchema;}
        }

        [TransientModelProperty]
        public IInterfaceSchema DisplayNameInterfaceSchema
        {
            get { return sDisplayNameInterfaceSchema; }
        }

        [TransientModelProperty]
        public override IInterfaceSchema BackgroundColorInterfaceSchema
        {
            get { return sBackgroundColorInterfaceSchema; }
        }

        [TransientModelProperty]
        public override IInterfaceSchema DiagramItemInterfaceSchema
        {
            get { return sDiagramItemInterfaceSchema; }
        }

        [TransientModelProperty]
        public override IInterfaceSchema ShortIdInterfaceSchema
        {
            get { return sShortIdInterfaceSchema; }
        }

        /// <summary>
        /// CProjectSettingsFlow.GetProperty indexes the Properties of this schema by its enum
        /// value.
        /// </summary>
        [TransientModelProperty]
        public IInterfaceSchema ProjectSettingsFlowInterfaceSchema
        {
            get { return sProjectSettingsFlowInterfaceSchema; }
        }

        [TransientModelProperty]
        public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
        {
            get { return sTypeInfo; }
        }

        /// <summary>
        /// This gives the same TypeInfo without an instance, for callers that need it before a
        /// model exists.
        /// </summary>
        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get { return sTypeInfo; }
        }

        #endregion       
   }
}
