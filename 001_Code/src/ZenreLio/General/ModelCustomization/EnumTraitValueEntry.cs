/*
 * Represents one entry of an enum trait as a business model. Each writable property goes through
 * the custodian's SettingValue, which receives the property name, the current value, the new value
 * and a lambda that does the actual store. DisplayName is not kept on the instance but is read
 * from and written to TraitManager. Localized strings live in an owned dictionary that Dispose
 * clears and disposes. The schema and type-info properties return static fields shared by all
 * instances.
 */
namespace ZenreLio.General.ModelCustomization
{
    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Attributes;
    using ZenreLio.General.ModelCustomization.Tools;
    using Elravo.ModelFramework.Schema;
    using ZenreLio.Schema;
    using Elravo.Tools.IDs;
    using Elravo.Tools.StaticUtils;
    
    /// <summary>
    /// The attributes give the model framework the collection name "Entries" and a fixed class id
    /// of 28 for this class.
    /// </summary>
    [global::Elravo.ModelFramework.Attributes.ParentCollection("Entries")]
    [global::Elravo.ModelFramework.Schema.ClassId(((ushort)(28)))]
    public class EnumTraitValueEntry : global::Elravo.ModelFramework.BusinessModel, global::ZenreLio.General.ModelCustomization.IEnumTraitValueEntry, global::Elravo.ModelFramework.ICDisplayName, global::Elravo.ModelFramework.Localization.ICLocalizedStrings {
        
        /// <summary>
        /// Created in the constructor with this entry as its owner, so it is not null after
        /// construction unless the LocalizedStrings setter later assigns null.
        /// </summary>
        private global::Elravo.ModelFramework.CustodianObservableModelDictionary<string, global::Elravo.ModelFramework.Localization.ElravoMultiLanguageText> mLocalizedStrings;
        
        /// <summary>
        /// A new entry reports -1 for InternalIndex, SortIndex and Value, and an empty
        /// TechnicalName, until a setter runs.
        /// </summary>
        private int mInternalIndex = -1;
        
        private int mSortIndex = -1;
        
        private int mValue = -1;
        
        private string mTechnicalName = string.Empty;
        
        /// <summary>
        /// The static schema fields are shared by every instance, so the schema properties below
        /// return the same object for every entry.
        /// </summary>
        private static IClassSchema sClassSchema = null;
        
        private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
        
        private static IInterfaceSchema sUniqueTechnicalNameInterfaceSchema = null;
        
        private static IInterfaceSchema sEnumTraitValueEntryInterfaceSchema = null;

        /// <summary>
        /// Resolved once, when the class is first initialized, and returned by both TypeInfo and
        /// StaticTypeInfo.
        /// </summary>
        private static readonly global::Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = global::Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(EnumTraitValueEntry));
        
        private static IInterfaceSchema sLocalizedStringsInterfaceSchema = null;
        
        public EnumTraitValueEntry() {
            // The dictionary is bound to this entry under the property name "LocalizedStrings".
            this.mLocalizedStrings = new global::Elravo.ModelFramework.CustodianObservableModelDictionary<string, global::Elravo.ModelFramework.Localization.ElravoMultiLanguageText>(this, "LocalizedStrings");
        }
        [global::Elravo.ModelFramework.Attributes.LocalizedStringModelProperty()]
        public override string DisplayName {
            get {
                // There is no backing field, so each read asks TraitManager and the result depends
                // on what it holds for this entry.
                return TraitManager.Instance.GetDisplayName(this);
            }
            set {
                // The old value given to the custodian is the current DisplayName read through
                // TraitManager, and the lambda writes the new value back through TraitManager
                // rather than to a field.
                global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayName", this.DisplayName, value, ((aVal) => 
                        {
                            TraitManager.Instance.SetDisplayName(this, aVal);
                        }
                        ));
            }
        }
        
        public int InternalIndex {
            get {
                return this.mInternalIndex;
            }
            set {
                // This setter passes the IgnoreUndoRedo flag, and it is the only one in this class
                // that does.
                global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "InternalIndex", this.mInternalIndex, value, ((aVal) => 
                        {
                            this.mInternalIndex = aVal;
                        }
                        ), global::Elravo.ModelFramework.Custodian.CustodianPropertyFlag.IgnoreUndoRedo);
            }
        }
        
        public int SortIndex {
            get {
                return this.mSortIndex;
            }
            set {
                // The field changes only when the custodian invokes the lambda, the same as for
                // Value and TechnicalName.
                global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "SortIndex", this.mSortIndex, value, ((aVal) => 
                        {
                            this.mSortIndex = aVal;
                        }
                        ));
            }
        }
        
        public int Value {
            get {
                return this.mValue;
            }
            set {
                global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "Value", this.mValue, value, ((aVal) => 
                        {
                            this.mValue = aVal;
                        }
                        ));
            }
        }
        
        public string TechnicalName {
            get {
                return this.mTechnicalName;
            }
            set {
                global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "TechnicalName", this.mTechnicalName, value, ((aVal) => 
                        {
                            this.mTechnicalName = aVal;
                        }
                        ));
            }
        }
        
        public global::Elravo.ModelFramework.CustodianObservableModelDictionary<string, global::Elravo.ModelFramework.Localization.ElravoMultiLanguageText> LocalizedStrings {
            get {
                return this.mLocalizedStrings;
            }
            set {
                // The custodian receives both the old and the new dictionary instances, and the
                // lambda stores the new instance itself.
                global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "LocalizedStrings", this.mLocalizedStrings, value, ((aVal) => 
                        {
                            this.mLocalizedStrings = aVal;
                        }
                        ));
            }
        }
        
        public override void Dispose() {
            // The owned strings are cleared and disposed first, and only then does the base
            // model's disposal run.
            this.mLocalizedStrings.ClearAndDispose();
            base.Dispose();
        }
        
        /// <summary>
        /// Like the other schema and type-info properties, it is marked transient and returns a
        /// static value shared by all entries.
        /// </summary>
        [TransientModelProperty()]
        public override global::Elravo.ModelFramework.Schema.IClassSchema ClassSchema {
            get {
                return sClassSchema;
            }
        }

        [TransientModelProperty()]
        public IInterfaceSchema DisplayNameInterfaceSchema {
            get {
                return sDisplayNameInterfaceSchema;
            }
        }

        [TransientModelProperty()]
        public IInterfaceSchema UniqueTechnicalNameInterfaceSchema {
            get {
                return sUniqueTechnicalNameInterfaceSchema;
            }
        }

        [TransientModelProperty()]
        public IInterfaceSchema EnumTraitValueEntryInterfaceSchema {
            get {
                return sEnumTraitValueEntryInterfaceSchema;
            }
        }

        [TransientModelProperty()]
        public override TypeInfo TypeInfo {
            get {
                return sTypeInfo;
            }
        }
        [TransientModelProperty()]
        public static TypeInfo StaticTypeInfo {
            get {
                return sTypeInfo;
            }
        }
        [TransientModelProperty()]
        public IInterfaceSchema LocalizedStringsInterfaceSchema {
            get {
                return sLocalizedStringsInterfaceSchema;
            }
        }
    }
}
