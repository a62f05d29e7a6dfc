/*
 * Models a connectable flow node that owns child models, per-child display information, input and
 * output pins, attachments, a feature storage, a preview image reference with its view box and
 * mode, an optional technical name and a stored splitter height. The constructor creates the
 * children, pin and child-info collections with this node as owner, while attachments, feature
 * storage and the preview image stay null until assigned. Most setters pass the old value, the new
 * value and a field-writing lambda to Custodians.Instance.SettingValue, while the child and pin
 * list setters swap the field and raise PropertyChanged themselves. DisplayName has no backing
 * field and is kept in the localization helper, keyed by this model and the property name. Dispose
 * releases the owned parts in a fixed order before the base class.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.SchemaSerialization.Converter;
using Elravo.ModelFramework.Utils;
using ZenreLio.Assets;
using ZenreLio.Assets.Tools;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization;
using ZenreLio.Journeys;
using ZenreLio.Tools;
using Elravo.Tools.StaticUtils;
using ZalreZo.Data;

#endregion

namespace ZenreLio.Story
{
  [Version(6)]
  [HasOptTechnicalName("FFr")]
  [ClassId(76)]
  public sealed class FlowFragment : ConnectableModel, IFlowFragment, ICFlowFragment, IModelWithAttachments, ICAttachments, IModelWithFeatureStorage, ICFeatureStorage, Elravo.ModelFramework.IOdtContainer, IModelWithPreviewImage, IModelWithPreviewImageViewBox, ICPreviewImageViewBox, ICPreviewImage, IJourneyStart, IModelWithDisplayName, ICDisplayName, IModelWithOptTechnicalName, ICOptTechnicalName, IConnectableModel, ICConnectableModel, IModelWithChildrenInfos, IHierarchicalModel, IModelWithChildren, ICChildren, IDiagramItem, IModelWithBackgroundColor, ICBackgroundColor, IModelWithShortId, ICShortId, IModelWithLocalizedStrings, IBusinessModel, ILegacyHierarchicalModel, IModelWithParent, IModelBase, ICParent, ICProjectPartition, ICLocalizedStrings, ICChildrenInfos
  {
    /// <summary>
    /// Null until assigned; Dispose only clears it when it is non-null.
    /// </summary>
    private CustodianObservableModelDependencyList mAttachments;
    /// <summary>
    /// Null until assigned; Dispose hands it to WrappedDisposeMethods together with a reset
    /// callback.
    /// </summary>
    private FeatureStorage mFeatureStorage;
    private ModelDependency mPreviewImageAsset;
    /// <summary>
    /// Starts as a zero-sized rectangle at the origin until a view box is set.
    /// </summary>
    private Rect mPreviewImageViewBox = new Rect(0.0, 0.0, 0.0, 0.0);
    /// <summary>
    /// Has no initializer, so it starts at the enum's zero value.
    /// </summary>
    private PreviewImageViewBoxModes mPreviewImageViewBoxMode;
    /// <summary>
    /// Empty string, not null, when no technical name has been given.
    /// </summary>
    private string mOptTechnicalName = string.Empty;
    private CustodianObservableModelList<HierarchicalModel> mChildren;
    private CustodianObservableModelList<Pin> mInputPins;
    private CustodianObservableModelList<Pin> mOutputPins;
    /// <summary>
    /// Keyed by a reference to each child business model; each value holds that child's display
    /// data.
    /// </summary>
    private CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo> mChildrenInfos;
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (FlowFragment));
    /// <summary>
    /// Stored as float but exposed as double; the AttachmentsStripSplitHeight accessors do the
    /// conversion in both directions.
    /// </summary>
    private float mAttachmentsStripSplitHeight = 70.0f;
    private static IClassSchema sClassSchema;
    private static IInterfaceSchema sAttachmentsInterfaceSchema;
    private static IInterfaceSchema sDisplayNameInterfaceSchema;
    private static IInterfaceSchema sFeatureStorageInterfaceSchema;
    private static IInterfaceSchema sFlowFragmentInterfaceSchema;
    private static IInterfaceSchema sPreviewImageViewBoxInterfaceSchema;
    private static IInterfaceSchema sPreviewImageInterfaceSchema;
    private static IInterfaceSchema sBackgroundColorInterfaceSchema;
    private static IInterfaceSchema sDiagramItemInterfaceSchema;
    private static IInterfaceSchema sShortIdInterfaceSchema;
    private static IInterfaceSchema sOptTechnicalNameInterfaceSchema;
    private static IInterfaceSchema sParentInterfaceSchema;
    private static IInterfaceSchema sChildrenInterfaceSchema;
    private static IInterfaceSchema sConnectableModelInterfaceSchema;
    private static IInterfaceSchema sChildrenInfosInterfaceSchema;

    /// <summary>
    /// Creates the four collections with this node as owner and the property name each is exposed
    /// under; the remaining reference-typed fields stay null.
    /// </summary>
    public FlowFragment()
    {
      this.mChildren = new CustodianObservableModelList<HierarchicalModel>((HierarchicalModel) this, "Children");
      this.mInputPins = new CustodianObservableModelList<Pin>((HierarchicalModel) this, "InputPins");
      this.mOutputPins = new CustodianObservableModelList<Pin>((HierarchicalModel) this, "OutputPins");
      this.mChildrenInfos = new CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo>((HierarchicalModel) this, "ChildrenInfos");
    }

    /// <summary>
    /// All Children of this HierarchicalModel. Elements cannot be referenced by more than one parent.
    /// </summary>
    [UniqueElementsList]
    public override CustodianObservableModelList<HierarchicalModel> Children
    {
      get
      {
        return this.mChildren;
      }
      set
      {
        // Swaps the list directly and raises PropertyChanged, bypassing
        // Custodians.Instance.SettingValue, unlike ChildrenInfos.
        this.mChildren = value;
        this.RaisePropertyChanged("Children", false);
      }
    }

    /// <summary>
    /// Information about the children, concerning display properties etc.
    /// </summary>
    [DictCustodianFlags(CustodianDictionaryFlag.OnlyModifyElements)]
    public CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo> ChildrenInfos
    {
      get
      {
        return this.mChildrenInfos;
      }
      set
      {
        // Keep this non-null: Dispose calls ClearAndDispose on mChildrenInfos without any null
        // check.
        Custodians.Instance.SettingValue<CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo>>((PropertyChangedNotifier) this, "ChildrenInfos", this.mChildrenInfos, value, (Action<CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo>>) (aVal => this.mChildrenInfos = aVal), CustodianPropertyFlag.None);
      }
    }

    [LocalizedStringModelProperty]
    public override string DisplayName
    {
      get
      {
        // Reads the text from LocalizationHelper for this model under the key DisplayName, so
        // every read goes through the localization store.
        return LocalizationHelper.Instance.GetText((BusinessModel) this, "DisplayName");
      }
      set
      {
                // The old value is the current DisplayName, and the lambda writes the new text
                // into LocalizationHelper instead of a field, so both values the custodian sees
                // come from the localization store.
                Custodians.Instance.SettingValue<string>((PropertyChangedNotifier)this, "DisplayName", ((BaseModel)this).DisplayName, value, (Action<string>)(aVal => LocalizationHelper.Instance.SetText((BusinessModel)this, "DisplayName", aVal)), CustodianPropertyFlag.None);
            }
        }

    /// <summary>
    /// All input pins of the node.
    /// </summary>
    public override CustodianObservableModelList<Pin> InputPins
    {
      get
      {
        return this.mInputPins;
      }
      set
      {
        // Same pattern as Children: a direct swap followed by a change notification, with no
        // custodian call.
        this.mInputPins = value;
        this.RaisePropertyChanged("InputPins", false);
      }
    }

    /// <summary>
    /// All output pins of the node.
    /// </summary>
    public override CustodianObservableModelList<Pin> OutputPins
    {
      get
      {
        return this.mOutputPins;
      }
      set
      {
        this.mOutputPins = value;
        this.RaisePropertyChanged("OutputPins", false);
      }
    }

    /// <summary>
    /// A list of all attachments. Can be empty.
    /// </summary>
    [ApiExposedProperty()]
    [ModelDependencyReferenceableTypesConstraint]
    public CustodianObservableModelDependencyList Attachments
    {
      get
      {
        return this.mAttachments;
      }
      set
      {
        // Setting null is accepted here, and Dispose then skips clearing because of its
        // null-conditional call.
        Custodians.Instance.SettingValue<CustodianObservableModelDependencyList>((PropertyChangedNotifier) this, "Attachments", this.mAttachments, value, (Action<CustodianObservableModelDependencyList>) (aVal => this.mAttachments = aVal), CustodianPropertyFlag.None);
      }
    }

    public FeatureStorage FeatureStorage
    {
      get
      {
        return this.mFeatureStorage;
      }
      set
      {
        // Passes flag value 4 instead of None, like ProjectGuid on Project.
        Custodians.Instance.SettingValue<FeatureStorage>((PropertyChangedNotifier) this, "FeatureStorage", this.mFeatureStorage, value, (Action<FeatureStorage>) (aVal => this.mFeatureStorage = aVal), (CustodianPropertyFlag) 4);
      }
    }

    /// <summary>
    /// The visible area of a model's preview image in restricted projections
    /// </summary>
    public Rect PreviewImageViewBox
    {
      get
      {
        return this.mPreviewImageViewBox;
      }
      set
      {
        Custodians.Instance.SettingValue<Rect>((PropertyChangedNotifier) this, "PreviewImageViewBox", this.mPreviewImageViewBox, value, (Action<Rect>) (aVal => this.mPreviewImageViewBox = aVal), CustodianPropertyFlag.None);
      }
    }

    /// <summary>
    /// The display mode of a model's preview image in restricted projections
    /// </summary>
    public PreviewImageViewBoxModes PreviewImageViewBoxMode
    {
      get
      {
        return this.mPreviewImageViewBoxMode;
      }
      set
      {
        Custodians.Instance.SettingValue<PreviewImageViewBoxModes>((PropertyChangedNotifier) this, "PreviewImageViewBoxMode", this.mPreviewImageViewBoxMode, value, (Action<PreviewImageViewBoxModes>) (aVal => this.mPreviewImageViewBoxMode = aVal), CustodianPropertyFlag.None);
      }
    }

    /// <summary>
    /// The image dependency referring the asset representing a model's preview image
    /// </summary>
    [ApiExposedProperty()]
    [ModelDependencyAssetMimeTypeConstraint(FileCategory.Names.Image)]
    [AttachedCustodian(typeof (AttachedPreviewImageContainerCustodian))]
    [ModelDependencyTypeConstraint(new Type[] { typeof (Asset) })]
    public ModelDependency PreviewImageAsset
    {
      get
      {
        return this.mPreviewImageAsset;
      }
      set
      {
        // Dispose resets this property to null through this setter by way of the WrappedDispose
        // callback.
        Custodians.Instance.SettingValue<ModelDependency>((PropertyChangedNotifier) this, "PreviewImageAsset", this.mPreviewImageAsset, value, (Action<ModelDependency>) (aVal => this.mPreviewImageAsset = aVal), CustodianPropertyFlag.None);
      }
    }

    /// <summary>
    /// Optional technical name
    /// </summary>
    public string OptTechnicalName
    {
      get
      {
        return this.mOptTechnicalName;
      }
      set
      {
        Custodians.Instance.SettingValue<string>((PropertyChangedNotifier) this, "OptTechnicalName", this.mOptTechnicalName, value, (Action<string>) (aVal => this.mOptTechnicalName = aVal), CustodianPropertyFlag.None);
      }
    }

    /// <summary>
    /// Describes the split height of the AttachmentsStrip property in order to restore the view correctly later
    /// </summary>
    public double AttachmentsStripSplitHeight
    {
      get
      {
        // Widens the stored float, so after setting 70.1 a read returns about 70.09999847 rather
        // than 70.1.
        return (double) this.mAttachmentsStripSplitHeight;
      }
      set
      {
        // The custodian receives the old value widened to double, and the lambda narrows the new
        // value back to float before storing it.
        Custodians.Instance.SettingValue<double>((PropertyChangedNotifier) this, "AttachmentsStripSplitHeight", (double) this.mAttachmentsStripSplitHeight, value, (Action<double>) (aVal => this.mAttachmentsStripSplitHeight = (float) aVal), CustodianPropertyFlag.None);
      }
    }

    /// <summary>
    /// Releases owned parts in this order: attachments, preview image dependency, feature storage,
    /// child infos, and only after those the base model.
    /// </summary>
    public override void Dispose()
    {
      this.mAttachments?.ClearAndDispose();
      // WrappedDispose receives the dependency plus a callback that resets PreviewImageAsset
      // through its custodian-routed setter rather than by writing the field.
      WrappedDisposeMethods.WrappedDispose((IDisposable) this.mPreviewImageAsset, (Action) (() => this.PreviewImageAsset = (ModelDependency) null));
      // Same pattern as the preview image: the callback clears FeatureStorage through its setter,
      // which passes flag value 4.
      WrappedDisposeMethods.WrappedDispose((IDisposable) this.mFeatureStorage, (Action) (() => this.FeatureStorage = (FeatureStorage) null));
      // Called unconditionally, which is why the ChildrenInfos setter must never be given null.
      this.mChildrenInfos.ClearAndDispose();
      base.Dispose();
    }

    /// <summary>
    /// Every schema getter from here on only returns a static field shared by all FlowFragment
    /// instances; none of them computes anything.
    /// </summary>
    [TransientModelProperty]
    public override IClassSchema ClassSchema
    {
      get
      {
        return FlowFragment.sClassSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema AttachmentsInterfaceSchema
    {
      get
      {
        return FlowFragment.sAttachmentsInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema DisplayNameInterfaceSchema
    {
      get
      {
        return FlowFragment.sDisplayNameInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema FeatureStorageInterfaceSchema
    {
      get
      {
        return FlowFragment.sFeatureStorageInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema FlowFragmentInterfaceSchema
    {
      get
      {
        return FlowFragment.sFlowFragmentInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema PreviewImageViewBoxInterfaceSchema
    {
      get
      {
        return FlowFragment.sPreviewImageViewBoxInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema PreviewImageInterfaceSchema
    {
      get
      {
        return FlowFragment.sPreviewImageInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public override IInterfaceSchema BackgroundColorInterfaceSchema
    {
      get
      {
        return FlowFragment.sBackgroundColorInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public override IInterfaceSchema DiagramItemInterfaceSchema
    {
      get
      {
        return FlowFragment.sDiagramItemInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public override IInterfaceSchema ShortIdInterfaceSchema
    {
      get
      {
        return FlowFragment.sShortIdInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema OptTechnicalNameInterfaceSchema
    {
      get
      {
        return FlowFragment.sOptTechnicalNameInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public override IInterfaceSchema ParentInterfaceSchema
    {
      get
      {
        return FlowFragment.sParentInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema ChildrenInterfaceSchema
    {
      get
      {
        return FlowFragment.sChildrenInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema ConnectableModelInterfaceSchema
    {
      get
      {
        return FlowFragment.sConnectableModelInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema ChildrenInfosInterfaceSchema
    {
      get
      {
        return FlowFragment.sChildrenInfosInterfaceSchema;
      }
    }

    /// <summary>
    /// Returns the TypeInfo computed once from typeof(FlowFragment) when the type is initialized.
    /// </summary>
    [TransientModelProperty]
    public override TypeInfo TypeInfo
    {
      get
      {
        return FlowFragment.sTypeInfo;
      }
    }

    /// <summary>
    /// Gives the same TypeInfo object as the instance property, for callers that have no
    /// FlowFragment instance.
    /// </summary>
    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo
    {
      get
      {
        return FlowFragment.sTypeInfo;
      }
    }
  }
}
