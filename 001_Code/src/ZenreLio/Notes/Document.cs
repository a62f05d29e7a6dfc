/*
 * Document is a model that keeps a list of child models and, in a dictionary keyed by a reference
 * to a child DiagramItem, one SectionSettings model per child, plus an optional FeatureStorage.
 * The constructor creates both collections with this document as owner and a property name, so
 * they exist before any property is read, while FeatureStorage starts null. Writes to DisplayName,
 * SectionSettings and FeatureStorage go through Custodians.Instance.SettingValue with the old
 * value, the new value and a delegate that stores it. Type and schema information sits in static
 * fields shared by all instances.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;
using ZenreLio.General.ModelCustomization;

namespace ZenreLio.Notes
{
    /// <summary>
    /// A notes document: holds text objects and the section settings (ordering ...) of each of them.
    /// </summary>
    [ClassId(71)]
    [StaticUtils.Version(2)]
    public class Document : DiagramItem, ICDocument, IModelWithSectionSettings, IModelWithFeatureStorage
    {
        private CustodianObservableModelList<HierarchicalModel> mChildren;
        /// <summary>
        /// Keyed by a reference to the child rather than the child itself; each value is a separate
        /// SectionSettings model whose Ordering places that child in the document.
        /// </summary>
        private CustodianObservableModelDictionary<ModelReference<DiagramItem>, SectionSettings> mSectionSettings;
        /// <summary>
        /// Left null by the constructor and only assigned through the FeatureStorage property.
        /// </summary>
        private FeatureStorage mFeatureStorage;

        public Document()
        {
            mChildren = new CustodianObservableModelList<HierarchicalModel>(this, "Children");
            mSectionSettings = new CustodianObservableModelDictionary<ModelReference<DiagramItem>, SectionSettings>(this, "SectionSettings");
        }

        public override void Dispose()
        {
            // Feature storage is released first, cleared through its own property setter inside
            // WrappedDispose, then the settings dictionary is emptied via ClearAndDispose;
            // base.Dispose runs last.
            mFeatureStorage.WrappedDispose(() => FeatureStorage = null);
            mSectionSettings.ClearAndDispose();
            base.Dispose();
        }

        #region Custodian-controlled properties

        [LocalizedStringModelProperty]
        public override string DisplayName
        {
            get
            {
                // The text is read from LocalizationHelper by model and key, not from a field, so
                // DisplayName follows whatever LocalizationHelper holds for this document.
                return LocalizationHelper.Instance.GetText(this, "DisplayName");
            }
            set
            {
                // The old value handed to the custodian is base.DisplayName, and the store
                // delegate writes the new text back through LocalizationHelper.SetText.
                Custodians.Instance.SettingValue(this, "DisplayName", base.DisplayName, value, (aVal) => LocalizationHelper.Instance.SetText(this, "DisplayName", aVal));
            }
        }

        [UniqueElementsList]
        public override CustodianObservableModelList<HierarchicalModel> Children
        {
            get
            {
                return mChildren;
            }
            set
            {
                // Unlike the other setters here, this one replaces the list without
                // Custodians.Instance.SettingValue and only notifies listeners.
                mChildren = value;
                RaisePropertyChanged("Children");
            }
        }

        public CustodianObservableModelDictionary<ModelReference<DiagramItem>, SectionSettings> SectionSettings
        {
            get
            {
                return mSectionSettings;
            }
            set
            {
                Custodians.Instance.SettingValue(this, "SectionSettings", mSectionSettings, value, (aVal) => mSectionSettings = aVal);
            }
        }

        public FeatureStorage FeatureStorage
        {
            get
            {
                return mFeatureStorage;
            }
            set
            {
                // This setter alone passes CustodianPropertyFlag.NoReadOnlyCheck; the other
                // custodian setters in this class pass no flag.
                Custodians.Instance.SettingValue(this, "FeatureStorage", mFeatureStorage, value, (aVal) => mFeatureStorage = aVal, CustodianPropertyFlag.NoReadOnlyCheck);
            }
        }

        #endregion

        #region Type Information

        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get { return sTypeInfo; }
        }

        [TransientModelProperty]
        public new static TypeInfo StaticTypeInfo
        {
            get { return sTypeInfo; }
        }

        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get { return sClassSchema; }
        }

        [TransientModelProperty]
        public IInterfaceSchema DocumentInterfaceSchema
        {
            get { return sDocumentInterfaceSchema; }
        }

        [TransientModelProperty]
        public IInterfaceSchema SectionSettingsInterfaceSchema
        {
            get { return sSectionSettingsInterfaceSchema; }
        }

        [TransientModelProperty]
        public IInterfaceSchema FeatureStorageInterfaceSchema
        {
            get { return sFeatureStorageInterfaceSchema; }
        }

        /// <summary>
        /// Resolved once for typeof(Document) when the type initializes; TypeInfo and
        /// StaticTypeInfo both return it.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Document));
        private static IClassSchema sClassSchema = null;
        private static IInterfaceSchema sDocumentInterfaceSchema = null;
        private static IInterfaceSchema sSectionSettingsInterfaceSchema = null;
        private static IInterfaceSchema sFeatureStorageInterfaceSchema = null;

        #endregion
    }
}
