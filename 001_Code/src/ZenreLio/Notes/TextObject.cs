/*
 * Model for a text item in a diagram, carrying a localized display name, children, attachments, an
 * optional preview image with view box and mode, feature storage, a technical name, and section
 * settings for itself and per referenced diagram item. Nearly every setter hands the old value,
 * the new value and a storing callback to Custodians.Instance.SettingValue, so changes pass
 * through that shared mechanism rather than straight into fields. The three collections are
 * created in the constructor bound to this object under their property names, and Dispose releases
 * the owned parts before the base class. Type and schema metadata sit in static fields shared by
 * all instances.
 */
using System;
using System.Windows;
using ZenreLio.Assets;
using ZenreLio.Assets.Tools;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization;
using ZenreLio.Tools;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.VersionConversion;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Diagram.Model;
using Elravo.Wpf.Framework.Diagram.Serialization.Converter;
using Elravo.Wpf.Framework.Diagram.Serialization.Writer;
using Elravo.Wpf.Framework.Serialization;
using Elravo.Wpf.Framework.Utils;
using Elravo.Tools.StaticUtils;
using ZenreLio.Notes;

namespace ZenreLio.Notes
{
    [HasOptTechnicalName("Txt")]
    [ClassId((ushort)99)]
    public class TextObject : DiagramItem, ITextObject
    {
        /// <summary>
        /// Starts as an empty rectangle at the origin until a view box is set.
        /// </summary>
        private System.Windows.Rect mPreviewImageViewBox = new System.Windows.Rect(0, 0, 0, 0);

        private CustodianObservableModelDependencyList mAttachments;
        private FeatureStorage mFeatureStorage;
        private ModelDependency mPreviewImageAsset;
        private PreviewImageViewBoxModes mPreviewImageViewBoxMode;
        
        private CustodianObservableModelList<HierarchicalModel> mChildren;
        
        private string mOptTechnicalName = string.Empty;

        /// <summary>
        /// Keyed by a reference to a diagram item, so one text object can hold separate section
        /// settings for each referenced item.
        /// </summary>
        private CustodianObservableModelDictionary<ModelReference<DiagramItem>, SectionSettings> mSectionSettings;
        /// <summary>
        /// Starts as the shared default instance, and the setter keeps it that way for any value
        /// equal to the default.
        /// </summary>
        private OwnSectionSettings mOwnSectionSettings = OwnSectionSettings.DefaultOwnSectionSettings;

        /// <summary>
        /// The collections are built here rather than in field initializers because they need this
        /// instance, which initializers cannot use; each is named after the property that exposes
        /// it.
        /// </summary>
        public TextObject()
        {
            mChildren = new CustodianObservableModelList<HierarchicalModel>(this, "Children");
            mAttachments = new CustodianObservableModelDependencyList(this, "Attachments");
            mSectionSettings = new CustodianObservableModelDictionary<ModelReference<DiagramItem>, SectionSettings>(this, "SectionSettings");
        }

        /// <summary>
        /// Attachments and section settings are cleared and disposed, while the preview asset and
        /// feature storage go through WrappedDispose with a callback that sets the property to
        /// null; all of this happens before base.Dispose.
        /// </summary>
        public override void Dispose()
        {
            mAttachments.ClearAndDispose();

            mPreviewImageAsset.WrappedDispose(() => PreviewImageAsset = null);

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
                // The text is read from LocalizationHelper under the key DisplayName, not from the
                // base property.
                return LocalizationHelper.Instance.GetText(this, "DisplayName");
            }

            // The old value handed to SettingValue is base.DisplayName, while the new text is
            // stored by LocalizationHelper.SetText inside the callback.
            set
            {
                // Add to changer set if changed
                Custodians.Instance.SettingValue(this, "DisplayName", base.DisplayName, value, (aVal) =>
                                                                        LocalizationHelper.Instance.SetText(this, "DisplayName", aVal));
            }
        }

        [UniqueElementsList]
        public override CustodianObservableModelList<HierarchicalModel> Children
        {
            get
            {
                return mChildren;
            }

            // Unlike the other setters, this one assigns the field directly and raises the
            // Children change notification itself instead of going through Custodians.
            set
            {
                mChildren = value;
                RaisePropertyChanged("Children");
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
                // This is the only setter here that passes CustodianPropertyFlag.NoReadOnlyCheck.
                Custodians.Instance.SettingValue(this, "FeatureStorage", mFeatureStorage, value, (aVal) => mFeatureStorage = aVal, CustodianPropertyFlag.NoReadOnlyCheck);
            }
        }

        [ModelDependencyReferenceableTypesConstraint]
        [ApiExposedProperty]
        public CustodianObservableModelDependencyList Attachments
        {
            get
            {
                return mAttachments;
            }
            set
            {
                // Assigning replaces the whole list object; the instance created in the
                // constructor is only the starting value.
                Custodians.Instance.SettingValue(this, "Attachments", mAttachments, value, (aVal) => mAttachments = aVal);
            }
        }

        public string OptTechnicalName
        {
            get
            {
                return mOptTechnicalName;
            }
            set
            {
                Custodians.Instance.SettingValue(this, "OptTechnicalName", mOptTechnicalName, value, (aVal) => mOptTechnicalName = aVal);
            }
        }

        public System.Windows.Rect PreviewImageViewBox
        {
            get
            {
                return mPreviewImageViewBox;
            }
            set
            {
                Custodians.Instance.SettingValue(this, "PreviewImageViewBox", mPreviewImageViewBox, value, (aVal) => mPreviewImageViewBox = aVal);
            }
        }

        public PreviewImageViewBoxModes PreviewImageViewBoxMode
        {
            get
            {
                return mPreviewImageViewBoxMode;
            }
            set
            {
                Custodians.Instance.SettingValue(this, "PreviewImageViewBoxMode", mPreviewImageViewBoxMode, value, (aVal) => mPreviewImageViewBoxMode = aVal);
            }
        }

        /// <summary>
        /// The attributes limit the dependency to Asset models in the image file category and
        /// attach AttachedPreviewImageContainerCustodian to it.
        /// </summary>
        [ApiExposedProperty]
        [ModelDependencyAssetMimeTypeConstraint(ZalreZo.Data.FileCategory.Names.Image)]
        [AttachedCustodian(typeof(AttachedPreviewImageContainerCustodian))]
        [ModelDependencyTypeConstraint(typeof(Asset))]
        public ModelDependency PreviewImageAsset
        {
            get
            {
                return mPreviewImageAsset;
            }
            set
            {
                Custodians.Instance.SettingValue(this, "PreviewImageAsset", mPreviewImageAsset, value, (aVal) => mPreviewImageAsset = aVal);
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

        public OwnSectionSettings OwnSectionSettings
        {
            get
            {
                return mOwnSectionSettings;
            }

            set
            {
                // A value equal to DefaultOwnSectionSettings is swapped for that shared instance,
                // so every default-valued text object refers to the same object; any other value
                // is stored as given.
                Custodians.Instance.SettingValue(this, "OwnSectionSettings", mOwnSectionSettings, value, (aVal) => mOwnSectionSettings = aVal.Equals(ZenreLio.Notes.OwnSectionSettings.DefaultOwnSectionSettings) ? OwnSectionSettings.DefaultOwnSectionSettings : aVal);
            }
        }


        /// <summary>
        /// TypeInfo and StaticTypeInfo return the same per-type value, so instance and static
        /// lookups agree.
        /// </summary>
        [TransientModelProperty]
        public override TypeInfo TypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo
        {
            get
            {
                return sTypeInfo;
            }
        }

        /// <summary>
        /// Returns sClassSchema, which starts as null.
        /// </summary>
        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get
            {
                return sClassSchema;
            }
        }

        #endregion
        #region Model Interface properties

        /// <summary>
        /// Each interface schema property returns its matching static field, and every one of those
        /// fields starts as null.
        /// </summary>
        [TransientModelProperty]
        public IInterfaceSchema FeatureStorageInterfaceSchema
        {
            get
            {
                return sFeatureStorageInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema DisplayNameInterfaceSchema
        {
            get
            {
                return sDisplayNameInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema OptTechnicalNameInterfaceSchema
        {
            get
            {
                return sOptTechnicalNameInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema TextObjectInterfaceSchema
        {
            get
            {
                return sTextObjectInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema AttachmentsInterfaceSchema
        {
            get
            {
                return sAttachmentsInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema PreviewImageInterfaceSchema
        {
            get
            {
                return sPreviewImageInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema PreviewImageViewBoxInterfaceSchema
        {
            get
            {
                return sPreviewImageViewBoxInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema ChildrenInterfaceSchema
        {
            get
            {
                return sChildrenInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema SectionSettingsInterfaceSchema
        {
            get
            {
                return sSectionSettingsInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema OwnSectionSettingsInterfaceSchema
        {
            get
            {
                return sOwnSectionSettingsInterfaceSchema;
            }
        } 

        #endregion

        #region Static fields and properties

        /// <summary>
        /// Fetched once from TypeInfoManager when the class is initialized, then shared by all
        /// instances.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (TextObject));
        /// <summary>
        /// Shared by every TextObject, as are the interface schema fields below.
        /// </summary>
        static IClassSchema sClassSchema = null;

        static IInterfaceSchema sFeatureStorageInterfaceSchema = null;

        static IInterfaceSchema sDisplayNameInterfaceSchema = null;

        static IInterfaceSchema sOptTechnicalNameInterfaceSchema = null;

        static IInterfaceSchema sTextObjectInterfaceSchema = null;

        static IInterfaceSchema sAttachmentsInterfaceSchema = null;

        static IInterfaceSchema sPreviewImageInterfaceSchema = null;

        static IInterfaceSchema sPreviewImageViewBoxInterfaceSchema = null;

        static IInterfaceSchema sChildrenInterfaceSchema = null;

        static IInterfaceSchema sSectionSettingsInterfaceSchema = null;

        static IInterfaceSchema sOwnSectionSettingsInterfaceSchema = null;


        #endregion


    }
}
