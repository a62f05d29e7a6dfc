/*
 * Implements a business model holding a feature id, a property id, an inclusion flag, a surrogate
 * property name and an owned string-to-string settings dictionary. TypeLayout keeps these models
 * in its TypePropertyLayouts list. Each setter routes the property name, the old and new values
 * and a field-writing lambda through Custodians.Instance.SettingValue instead of assigning the
 * field itself. Schema and type-info getters are marked transient and read static fields shared by
 * all instances.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [ClassIdAttribute(178)]
    [ApiExposedPropertyAttribute("TypePropertyLayout", true)]
    public class TypePropertyLayout: BusinessModel, ITypePropertyLayout, ICTypePropertyLayout
    {
        /// <summary>
        /// Created in the constructor and bound to this model under the name Settings, so a new
        /// instance exposes an empty dictionary rather than null.
        /// </summary>
        private CustodianObservableDictionary<string, string> mSettings;
        
        private ulong mFeatureId;
        
        private bool mIsIncluded;
        
        private ulong mPropertyId;
        
        private string mSurrogatePropertyName;
        
        public ulong FeatureId 
        {
            get 
            {
                return mFeatureId;
            }
            set 
            {
                Custodians.Instance.SettingValue<ulong>(this, "FeatureId", mFeatureId, value, aVal => mFeatureId = aVal, CustodianPropertyFlag.None);
            }
        }
        
        public ulong PropertyId 
        {
            get 
            {
                return mPropertyId;
            }
            set 
            {
                Custodians.Instance.SettingValue<ulong>(this, "PropertyId", mPropertyId, value, aVal => mPropertyId = aVal, CustodianPropertyFlag.None);
            }
        }
        
        public string SurrogatePropertyName 
        {
            get 
            {
                return mSurrogatePropertyName;
            }
            set 
            {
                // Each name string must match the CTypePropertyLayout constant, here
                // SurrogatePropertyNameProperty; scalar properties pass
                // CustodianPropertyFlag.None.
                Custodians.Instance.SettingValue<string>(this, "SurrogatePropertyName", mSurrogatePropertyName, value, aVal => mSurrogatePropertyName = aVal, CustodianPropertyFlag.None);
            }
        }
        
        public bool IsIncluded 
        {
            get 
            {
                return mIsIncluded;
            }
            set 
            {
                Custodians.Instance.SettingValue<bool>(this, "IsIncluded", mIsIncluded, value, aVal => mIsIncluded = aVal, CustodianPropertyFlag.None);
            }
        }
        
        [ApiExposedPropertyAttribute(ReadOnly = true)]
        public CustodianObservableDictionary<string, string> Settings 
        {
            get 
            {
                return mSettings;
            }
            set 
            {
                // The dictionary is flagged as a collection, unlike the scalar properties; the
                // attribute above marks it read-only for API exposure while the setter stays
                // public.
                Custodians.Instance.SettingValue<CustodianObservableDictionary<string, string>>(this, "Settings", mSettings, value, aVal => mSettings = aVal, CustodianPropertyFlag.Collection);
            }
        }
        
        public TypePropertyLayout()
        {
            mSettings = new CustodianObservableDictionary<string, string>(this, "Settings");
        }
        
        public override void Dispose()
        {
            // Clears and disposes the settings before base.Dispose runs, while this model is still
            // undisposed.
            mSettings.ClearAndDispose();
            base.Dispose();
        }
        
        [TransientModelProperty]
        public IInterfaceSchema TypePropertyLayoutModelInterfaceSchema 
        {
            get 
            {
                return TypePropertyLayout.sTypePropertyLayoutModelInterfaceSchema;
            }
        }
        
        [TransientModelProperty]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public override IClassSchema ClassSchema 
        {
            get 
            {
                return TypePropertyLayout.sClassSchema;
            }
        }
        
        [TransientModelProperty]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validatearguments")]
        public override TypeInfo TypeInfo 
        {
            get 
            {
                return TypePropertyLayout.sTypeInfo;
            }
        }
        
        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo 
        {
            get 
            {
                return TypePropertyLayout.sTypeInfo;
            }
        }
        
        /// <summary>
        /// CTypePropertyLayout.GetProperty indexes this schema's Properties by the enum value;
        /// Settings has no explicit number there and takes 4, following IsIncluded = 3.
        /// </summary>
        private static IInterfaceSchema sTypePropertyLayoutModelInterfaceSchema = null;
        
        private static IClassSchema sClassSchema = null;
        
        /// <summary>
        /// Resolved once at class initialization; TypeInfo and StaticTypeInfo both return it.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(TypePropertyLayout));
    }
}
