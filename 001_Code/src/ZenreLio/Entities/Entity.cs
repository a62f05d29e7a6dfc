using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;
using ZenreLio.Assets;
using ZenreLio.Assets.Tools;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization;
using ZenreLio.Tools;

namespace ZenreLio.Entities
{
  /// <summary>
  /// A character or object of the story: customizable by traits, with a preview image and attachments.
  /// </summary>
  [Version(6)]
  [ApiExposedProperty("Entity", true)]
  [HasOptTechnicalName("Ent")]
  [ClassId(22)]
  public sealed class Entity : DiagramItem, ICEntity, IModelWithFeatureStorage, IModelWithAttachments, IModelWithPreviewImage, IModelWithPreviewImageViewBox, IModelWithOptTechnicalName
  {
    /// <summary>
    /// Resolved once for the type and shared by every instance; TypeInfo and StaticTypeInfo both
    /// return this value.
    /// </summary>
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Entity));
    private static IClassSchema sClassSchema;
    private static IInterfaceSchema sEntityInterfaceSchema;
    private static IInterfaceSchema sFeatureStorageInterfaceSchema;
    private static IInterfaceSchema sAttachmentsInterfaceSchema;
    private static IInterfaceSchema sPreviewImageInterfaceSchema;
    private static IInterfaceSchema sPreviewImageViewBoxInterfaceSchema;
    private static IInterfaceSchema sOptTechnicalNameInterfaceSchema;
    private static IInterfaceSchema sDisplayNameInterfaceSchema;

    private FeatureStorage mFeatureStorage;
    private CustodianObservableModelDependencyList mAttachments;
    private ModelDependency mPreviewImageAsset;
    /// <summary>
    /// The preview view box starts as an empty rectangle at the origin.
    /// </summary>
    private Rect mPreviewImageViewBox = new Rect(0, 0, 0, 0);
    private PreviewImageViewBoxModes mPreviewImageViewBoxMode;
    private string mOptTechnicalName = string.Empty;

    public Entity()
    {
      // Only the attachments list is created here, with this entity as owner and "Attachments" as
      // its property name. Feature storage and preview image stay null until they are set.
      mAttachments = new CustodianObservableModelDependencyList(this, "Attachments");
    }

    public override void Dispose()
    {
      // Owned parts are released before base.Dispose. The preview image and the feature storage
      // are reset to null through their setters, so the change goes through the custodian.
      mAttachments.ClearAndDispose();
      mPreviewImageAsset.WrappedDispose(() => PreviewImageAsset = null);
      mFeatureStorage.WrappedDispose(() => FeatureStorage = null);
      base.Dispose();
    }

    [LocalizedStringModelProperty]
    public override string DisplayName
    {
      // No field backs the display name; it is read from the localization helper under the key
      // "DisplayName".
      get { return LocalizationHelper.Instance.GetText(this, "DisplayName"); }
      // The current localized text is passed as the old value, and the new text is written back
      // through the localization helper.
      set { Custodians.Instance.SettingValue(this, "DisplayName", DisplayName, value, aVal => LocalizationHelper.Instance.SetText(this, "DisplayName", aVal)); }
    }

    public FeatureStorage FeatureStorage
    {
      get { return mFeatureStorage; }
      // This is the only setter in this class that passes NoReadOnlyCheck.
      set { Custodians.Instance.SettingValue(this, "FeatureStorage", mFeatureStorage, value, aVal => mFeatureStorage = aVal, CustodianPropertyFlag.NoReadOnlyCheck); }
    }

    [ModelDependencyReferenceableTypesConstraint]
    [ApiExposedProperty]
    public CustodianObservableModelDependencyList Attachments
    {
      get { return mAttachments; }
      set { Custodians.Instance.SettingValue(this, "Attachments", mAttachments, value, aVal => mAttachments = aVal); }
    }

    [ApiExposedProperty]
    [ModelDependencyAssetMimeTypeConstraint(ZalreZo.Data.FileCategory.Names.Image)]
    [AttachedCustodian(typeof(AttachedPreviewImageContainerCustodian))]
    [ModelDependencyTypeConstraint(typeof(Asset))]
    public ModelDependency PreviewImageAsset
    {
      get { return mPreviewImageAsset; }
      set { Custodians.Instance.SettingValue(this, "PreviewImageAsset", mPreviewImageAsset, value, aVal => mPreviewImageAsset = aVal); }
    }

    public Rect PreviewImageViewBox
    {
      get { return mPreviewImageViewBox; }
      set { Custodians.Instance.SettingValue(this, "PreviewImageViewBox", mPreviewImageViewBox, value, aVal => mPreviewImageViewBox = aVal); }
    }

    public PreviewImageViewBoxModes PreviewImageViewBoxMode
    {
      get { return mPreviewImageViewBoxMode; }
      set { Custodians.Instance.SettingValue(this, "PreviewImageViewBoxMode", mPreviewImageViewBoxMode, value, aVal => mPreviewImageViewBoxMode = aVal); }
    }

    public string OptTechnicalName
    {
      get { return mOptTechnicalName; }
      set { Custodians.Instance.SettingValue(this, "OptTechnicalName", mOptTechnicalName, value, aVal => mOptTechnicalName = aVal); }
    }

    [TransientModelProperty]
    public override IClassSchema ClassSchema { get { return sClassSchema; } }

    [TransientModelProperty]
    public override TypeInfo TypeInfo { get { return sTypeInfo; } }

    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

    [TransientModelProperty]
    public IInterfaceSchema EntityInterfaceSchema { get { return sEntityInterfaceSchema; } }

    [TransientModelProperty]
    public IInterfaceSchema FeatureStorageInterfaceSchema { get { return sFeatureStorageInterfaceSchema; } }

    [TransientModelProperty]
    public IInterfaceSchema AttachmentsInterfaceSchema { get { return sAttachmentsInterfaceSchema; } }

    [TransientModelProperty]
    public IInterfaceSchema PreviewImageInterfaceSchema { get { return sPreviewImageInterfaceSchema; } }

    [TransientModelProperty]
    public IInterfaceSchema PreviewImageViewBoxInterfaceSchema { get { return sPreviewImageViewBoxInterfaceSchema; } }

    [TransientModelProperty]
    public IInterfaceSchema OptTechnicalNameInterfaceSchema { get { return sOptTechnicalNameInterfaceSchema; } }

    [TransientModelProperty]
    public IInterfaceSchema DisplayNameInterfaceSchema { get { return sDisplayNameInterfaceSchema; } }
  }
}
