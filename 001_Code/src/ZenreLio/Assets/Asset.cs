/*
 * Asset is a diagram item that holds an asset's filename, its original and copy sources, a preview
 * image view box, an optional technical name, a feature storage and a localized display name.
 * Every property setter passes the old value, the new value and an assigning lambda to the shared
 * Custodian instance, so each change goes through that custodian. Schema and type metadata sit in
 * static fields, so all Asset instances report the same values. Dispose releases the feature
 * storage before the base DiagramItem cleanup runs.
 */
namespace ZenreLio.Assets
{
    using System;
    using System.Windows;
    using Elravo.ModelFramework.Utils;
    using ZenreLio.General;
    using ZenreLio.General.ModelCustomization;
    using Entities;

    using ModelFramework;
    using ModelFramework.Attributes;
    using ModelFramework.Localization;

    using ModelFramework.Schema;
    using Story.Tools;
    using Elravo.Tools.StaticUtils;
    using Worlds;
    using Custodian = Elravo.ModelFramework.Custodian;

    /// <summary>
    /// Represents an asset model that is utilized in various script - models to link
    /// models with assets.
    /// </summary>
    [HasOptTechnicalName("Ast")]
    [ClassId(18)]
    [Version(4)]
    public sealed class Asset : DiagramItem, IAsset, IModelWithPreviewImageViewBox, ICPreviewImageViewBox, IModelWithFeatureStorage, ICFeatureStorage, IModelWithDisplayName, ICDisplayName, ICAsset, IModelWithOptTechnicalName, ICOptTechnicalName
    {
        #region Polymorphic accessors / metadata

        // ClassSchema is defined by ZenreLio.Assets.Asset
        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get
            {
                return sClassSchema;
            }
        }

        /// <summary>
        /// Each schema accessor in this region reads a static field like this one, which starts as
        /// null and is shared by every Asset instance.
        /// </summary>
        private static IClassSchema sClassSchema = null;

        [TransientModelProperty]
        public IInterfaceSchema FeatureStorageInterfaceSchema
        {
            get
            {
                return sFeatureStorageInterfaceSchema;
            }
        }

        private static IInterfaceSchema sFeatureStorageInterfaceSchema = null;

        [TransientModelProperty]
        public IInterfaceSchema DisplayNameInterfaceSchema
        {
            get
            {
                return sDisplayNameInterfaceSchema;
            }
        }

        private static IInterfaceSchema sDisplayNameInterfaceSchema = null;

        [TransientModelProperty]
        public IInterfaceSchema AssetInterfaceSchema
        {
            get
            {
                return sAssetInterfaceSchema;
            }
        }

        private static IInterfaceSchema sAssetInterfaceSchema = null;

        [TransientModelProperty]
        public IInterfaceSchema PreviewImageViewBoxInterfaceSchema
        {
            get
            {
                return sPreviewImageViewBoxInterfaceSchema;
            }
        }

        private static IInterfaceSchema sPreviewImageViewBoxInterfaceSchema = null;

        [TransientModelProperty]
        public override IInterfaceSchema BackgroundColorInterfaceSchema
        {
            get
            {
                return sBackgroundColorInterfaceSchema;
            }
        }

        private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;

        [TransientModelProperty]
        public override IInterfaceSchema DiagramItemInterfaceSchema
        {
            get
            {
                return sDiagramItemInterfaceSchema;
            }
        }

        private static IInterfaceSchema sDiagramItemInterfaceSchema = null;

        [TransientModelProperty]
        public override IInterfaceSchema ShortIdInterfaceSchema
        {
            get
            {
                return sShortIdInterfaceSchema;
            }
        }

        private static IInterfaceSchema sShortIdInterfaceSchema = null;

        [TransientModelProperty]
        public IInterfaceSchema OptTechnicalNameInterfaceSchema
        {
            get
            {
                return sOptTechnicalNameInterfaceSchema;
            }
        }

        private static IInterfaceSchema sOptTechnicalNameInterfaceSchema = null;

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
        /// Resolved once when the type is initialized; both the TypeInfo override and
        /// StaticTypeInfo return this same object, so the metadata is available without an
        /// instance.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Asset));
        #endregion

        /// <summary>
        /// Has no initializer, so it stays null until FeatureStorage is set, and Dispose sets it
        /// back to null.
        /// </summary>
        private FeatureStorage mFeatureStorage;

        /// <summary>
        /// The string fields start as empty strings rather than null, so a newly constructed Asset
        /// reports empty text.
        /// </summary>
        private string mAssetFilename = string.Empty;
        private string mOriginalSource = string.Empty;
        private string mCopySource = string.Empty;
        /// <summary>
        /// The default preview view box is a zero-size rectangle at the origin: X 0, Y 0, width 0,
        /// height 0.
        /// </summary>
        private Rect mPreviewImageViewBox = new Rect(0, 0, 0, 0);
        private string mOptTechnicalName = string.Empty;

        // AssetFilename is defined by ZenreLio.Assets.Asset
        
        /// <summary>
        /// Represents the filename of the asset
        /// </summary>
        [ApiExposedProperty("Filename", false, ReadOnly = true)]
        public string AssetFilename
        {
            get
            {
                return mAssetFilename;
            }
            set
            {
                // Passes the ForceSet flag to the custodian, which OriginalSource and CopySource
                // do not; the API attribute exposes this property as read-only under the name
                // Filename.
                Custodian.Custodians.Instance.SettingValue(this, CAsset.AssetFilenameProperty, mAssetFilename, value, aVal => mAssetFilename = aVal, Custodian.CustodianPropertyFlag.ForceSet);
            }
        }

        // OriginalSource is defined by ZenreLio.Assets.Asset
        [ApiExposedProperty(ReadOnly = true)]
        public string OriginalSource
        {
            get
            {
                return mOriginalSource;
            }
            set
            {
                // Uses the same custodian call as AssetFilename, but without ForceSet.
                Custodian.Custodians.Instance.SettingValue(this, CAsset.OriginalSourceProperty, mOriginalSource, value, aVal => mOriginalSource = aVal);
            }
        }

        // CopySource is defined by ZenreLio.Assets.Asset
        [TransientModelProperty]
        public string CopySource
        {
            get
            {
                return mCopySource;
            }
            set
            {
                // Carries the same transient attribute as the metadata accessors, while
                // OriginalSource is exposed to the API instead.
                Custodian.Custodians.Instance.SettingValue(this, CAsset.CopySourceProperty, mCopySource, value, aVal => mCopySource = aVal);
            }
        }
        [LocalizedStringModelProperty]
        public override string DisplayName
        {
            get
            {
                // Has no backing field: each read looks up the text through LocalizationHelper
                // under the key DisplayName for this model.
                return LocalizationHelper.Instance.GetText(this, "DisplayName");
            }
            set
            {
          // The current localized text, read through the getter, is passed as the old value, and
          // the lambda writes the new text through LocalizationHelper rather than to a field.
          Custodian.Custodians.Instance.SettingValue(this, "DisplayName", DisplayName, value,
          aVal => LocalizationHelper.Instance.SetText(this, "DisplayName", aVal));
            }
        }

        public Rect PreviewImageViewBox
        {
            get
            {
                return mPreviewImageViewBox;
            }
            set
            {
                // Identifies the property to the custodian by a literal string rather than a
                // CAsset constant; because Rect is a value type, the old and new values are passed
                // as copies.
                Custodian.Custodians.Instance.SettingValue(this, "PreviewImageViewBox", mPreviewImageViewBox, value, aVal => mPreviewImageViewBox = aVal);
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
                // Uses ForceSet like AssetFilename, and Dispose relies on this setter to clear the
                // storage.
                Custodian.Custodians.Instance.SettingValue(this, "FeatureStorage", mFeatureStorage, value, aVal => mFeatureStorage = aVal, Custodian.CustodianPropertyFlag.ForceSet);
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
                // Keyed by a literal string like PreviewImageViewBox, and passes no custodian
                // flags.
                Custodian.Custodians.Instance.SettingValue(this, "OptTechnicalName", mOptTechnicalName, value, aVal => mOptTechnicalName = aVal);
            }
        }

        public override void Dispose()
        {
            // WrappedDispose receives the storage together with a callback that sets it to null
            // through the FeatureStorage property, so that change also goes through the custodian.
            // This step runs first, and the base DiagramItem cleanup follows.
            WrappedDisposeMethods.WrappedDispose(mFeatureStorage, () => FeatureStorage = null);
            
            base.Dispose();
        }
    }
}
