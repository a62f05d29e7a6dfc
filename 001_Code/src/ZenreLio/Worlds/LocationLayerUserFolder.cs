/*
 * Defines a sealed user folder model that carries a visibility mode and a selectability mode. Each
 * setter passes Custodians.Instance.SettingValue the matching property name from CVisibility or
 * CSelectability, the old value, the new value and a lambda that writes the field. New folders
 * start Visible and Selectable. Schemas and type info are read from static fields, so every folder
 * reports the same ClassSchema and TypeInfo.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Worlds
{
    /// <summary>
    /// A folder for world items.
    /// </summary>
    [Elravo.ModelFramework.Attributes.ApiExposedPropertyAttribute("LayerFolder", true)]
    [ClassId(150)]
    [HasOptTechnicalName("LLf")]
    public sealed class LocationLayerUserFolder : UserFolder, ILocationLayerUserFolder
    {
        /// <summary>
        /// The visibility mode.
        /// </summary>
        [ApiExposedProperty]
        public CVisibility.VisibilityModes Visibility
        {
            get
            {
                return mVisibility;
            }
            set
            {
                // The explicit generic argument pins the value type to the enum. mVisibility
                // changes only when the custodian runs the lambda, so the getter returns whatever
                // that lambda last wrote.
                Custodians.Instance.SettingValue<CVisibility.VisibilityModes>( this, CVisibility.VisibilityProperty, mVisibility, value, ( aVal ) => mVisibility = aVal );
            }
        }

        /// <summary>
        /// The selectability mode.
        /// </summary>
        [ApiExposedProperty]
        public CSelectability.SelectabilityModes Selectability
        {
            get
            {
                return mSelectability;
            }
            set
            {
                // Works the same way as the Visibility setter, keyed by
                // CSelectability.SelectabilityProperty and writing mSelectability.
                Custodians.Instance.SettingValue<CSelectability.SelectabilityModes>( this, CSelectability.SelectabilityProperty, mSelectability, value, ( aVal ) => mSelectability = aVal );
            }
        }

        /// <summary>
        /// The schema of this class.
        /// </summary>
        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public override IClassSchema ClassSchema
        {
            get
            {
                return sClassSchema;
            }
        }

        /// <summary>
        /// The schema for the Visibility mixin.
        /// </summary>
        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public IInterfaceSchema VisibilityInterfaceSchema
        {
            get
            {
                return sVisibilityInterfaceSchema;
            }
        }

        /// <summary>
        /// The schema for the Selectability mixin.
        /// </summary>
        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public IInterfaceSchema SelectabilityInterfaceSchema
        {
            get
            {
                return sSelectabilityInterfaceSchema;
            }
        }

        /// <summary>
        /// The type info of this class.
        /// </summary>
        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        /// <summary>
        /// The static type info of this class.
        /// </summary>
        [Elravo.ModelFramework.Attributes.TransientModelPropertyAttribute]
        public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        /// <summary>
        /// Static schemas shared by all folders; the schema properties return these fields as they
        /// are, which is null until they are assigned.
        /// </summary>
        static IClassSchema sClassSchema = null;
        static IInterfaceSchema sVisibilityInterfaceSchema = null;
        static IInterfaceSchema sSelectabilityInterfaceSchema = null;
        /// <summary>
        /// Looked up once when the type is initialized; both TypeInfo and StaticTypeInfo return
        /// this same object.
        /// </summary>
        readonly static TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo( typeof( LocationLayerUserFolder ) );

        /// <summary>
        /// New folders start Visible and, on the next line, Selectable; these values hold until a
        /// setter's lambda is run.
        /// </summary>
        CVisibility.VisibilityModes mVisibility=CVisibility.VisibilityModes.Visible;
        CSelectability.SelectabilityModes mSelectability=CSelectability.SelectabilityModes.Selectable;
    }
}
