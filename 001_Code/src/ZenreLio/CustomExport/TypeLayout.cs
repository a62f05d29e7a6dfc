/*
 * Implements a business model that holds a target type, a template id and a checked flag, and owns
 * a list of TypePropertyLayout children, meeting both ICTypeLayout and ICTypePropertyLayouts.
 * Instead of writing a field directly, each setter hands Custodians.Instance.SettingValue the
 * owner, the property name, the old and new values and a lambda that writes the field. Schema and
 * type-info getters are marked transient and read static fields shared by all instances.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
    [ClassIdAttribute(177)]
    [ApiExposedPropertyAttribute("TypeLayout", true)]
    public class TypeLayout: BusinessModel, ITypeLayout, ICTypeLayout, IModelWithTypePropertyLayouts, ICTypePropertyLayouts
    {
        private ulong mTemplateId;
        
        private TypeInfo mTargetType;
        
        private bool mIsChecked;
        
        private CustodianObservableModelList<TypePropertyLayout> mTypePropertyLayouts;
        
        public TypeInfo TargetType 
        {
            get 
            {
                return mTargetType;
            }
            set 
            {
                // The name string must equal CTypeLayout.TargetTypeProperty; the scalar setters
                // pass CustodianPropertyFlag.None, while the list setter below passes Collection.
                Custodians.Instance.SettingValue<TypeInfo>(this, "TargetType", mTargetType, value, aVal => mTargetType = aVal, CustodianPropertyFlag.None);
            }
        }
        
        public ulong TemplateId 
        {
            get 
            {
                return mTemplateId;
            }
            set 
            {
                Custodians.Instance.SettingValue<ulong>(this, "TemplateId", mTemplateId, value, aVal => mTemplateId = aVal, CustodianPropertyFlag.None);
            }
        }
        
        public bool IsChecked 
        {
            get 
            {
                return mIsChecked;
            }
            set 
            {
                Custodians.Instance.SettingValue<bool>(this, "IsChecked", mIsChecked, value, aVal => mIsChecked = aVal, CustodianPropertyFlag.None);
            }
        }
        
        /// <summary>
        /// The attribute marks this property read-only for API exposure; the C# setter itself
        /// remains public.
        /// </summary>
        [ApiExposedPropertyAttribute(ReadOnly = true)]
        public CustodianObservableModelList<TypePropertyLayout> TypePropertyLayouts 
        {
            get 
            {
                return mTypePropertyLayouts;
            }
            set 
            {
                Custodians.Instance.SettingValue<CustodianObservableModelList<TypePropertyLayout>>(this, "TypePropertyLayouts", mTypePropertyLayouts, value, aVal => mTypePropertyLayouts = aVal, CustodianPropertyFlag.Collection);
            }
        }
        
        public TypeLayout()
        {
            // Built here and bound to this model under the same name the setter uses, so a new
            // instance starts with an empty list rather than null.
            mTypePropertyLayouts = new CustodianObservableModelList<TypePropertyLayout>(this, "TypePropertyLayouts");
        }
        
        public override void Dispose()
        {
            // Runs before base.Dispose, so the child layouts are emptied and disposed while this
            // model is still undisposed.
            mTypePropertyLayouts.ClearAndDispose();
            base.Dispose();
        }
        
        [TransientModelProperty]
        public IInterfaceSchema TypePropertyLayoutsInterfaceSchema 
        {
            get 
            {
                return TypeLayout.sTypePropertyLayoutsInterfaceSchema;
            }
        }
        
        [TransientModelProperty]
        public IInterfaceSchema TypeLayoutModelInterfaceSchema 
        {
            get 
            {
                return TypeLayout.sTypeLayoutModelInterfaceSchema;
            }
        }
        
        [TransientModelProperty]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public override IClassSchema ClassSchema 
        {
            get 
            {
                return TypeLayout.sClassSchema;
            }
        }
        
        [TransientModelProperty]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validatearguments")]
        public override TypeInfo TypeInfo 
        {
            get 
            {
                return TypeLayout.sTypeInfo;
            }
        }
        
        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo 
        {
            get 
            {
                return TypeLayout.sTypeInfo;
            }
        }
        
        private static IInterfaceSchema sTypePropertyLayoutsInterfaceSchema = null;
        
        /// <summary>
        /// Shared by every instance; CTypeLayout.GetProperty reads it through
        /// TypeLayoutModelInterfaceSchema and indexes its Properties by a CTypeLayout.Properties
        /// value, for example 2 for TemplateId.
        /// </summary>
        private static IInterfaceSchema sTypeLayoutModelInterfaceSchema = null;
        
        private static IClassSchema sClassSchema = null;
        
        /// <summary>
        /// Resolved once when the class initializes; TypeInfo and StaticTypeInfo both return it, so
        /// instance and static lookups yield the same object.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(TypeLayout));
    }
}
