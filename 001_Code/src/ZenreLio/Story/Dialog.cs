/*
 *  This is the C# core model file for model: "Dialog" (5)
 */

using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Utils;
using ZenreLio.Assets;
using ZenreLio.Assets.Tools;
using ZalreZo.Data;
using ZenreLio.Tools;
using ZenreLio.Notes;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization;
using ZenreLio.Journeys;

using Elravo.Tools.StaticUtils;

using System.Windows; //For PreviewImageViewBox

namespace ZenreLio.Story
{
	/// <summary>
	/// Holds a dialogue model's children, input and output pins, attachments, preview image with
	/// its view box, per-child infos, section settings and naming. Most setters never write their
	/// field directly: they pass the old value, the new value and an assignment lambda to
	/// Custodians.Instance.SettingValue, so the field changes only through that lambda. Children
	/// and the two pin lists are instead assigned directly and announced with RaisePropertyChanged,
	/// and DisplayName is kept in LocalizationHelper rather than a field. The constructor builds
	/// the owned collections, and Dispose releases members before the base class.
	/// </summary>
	[ApiExposedProperty("Dialogue", true)]
		[Elravo.Tools.StaticUtils.Version(5)]
		[HasOptTechnicalName("Dlg")]
		[ModelFramework.Schema.ClassId(74)]
		public sealed class Dialog : ConnectableModel, IDialog, IModelWithAttachments, IModelWithFeatureStorage, IModelWithPreviewImage, IModelWithPreviewImageViewBox, IJourneyStart, IModelWithDisplayName, ICDialog, IModelWithOptTechnicalName, IModelWithChildrenInfos, IModelWithSectionSettings, IModelWithOwnSectionSettings, IDiagramItem, IModelWithBackgroundColor, IModelWithShortId, IModelWithLocalizedStrings, IBusinessModel
  {
		#region Member

		private CustodianObservableModelDependencyList mAttachments;
		private FeatureStorage mFeatureStorage;
		private ModelDependency mPreviewImageAsset;
		/// <summary>
		/// Starts as a rectangle at the origin with zero width and height, so an unset view box is
		/// empty rather than null.
		/// </summary>
		private Rect mPreviewImageViewBox = new Rect(0.0, 0.0, 0.0, 0.0);
		private PreviewImageViewBoxModes mPreviewImageViewBoxMode;
		/// <summary>
		/// Starts as an empty string, not null.
		/// </summary>
		private string mOptTechnicalName = string.Empty;
		private CustodianObservableModelList<HierarchicalModel> mChildren;
		private CustodianObservableModelList<Pin> mInputPins;
		private CustodianObservableModelList<Pin> mOutputPins;
		private CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo> mChildrenInfos;
		/// <summary>
		/// Kept as a float although the property exposes a double; the default of 70 applies until
		/// a value is set.
		/// </summary>
		private float mAttachmentsStripSplitHeight = 70f;
		private CustodianObservableModelDictionary<ModelReference<DiagramItem>, SectionSettings> mSectionSettings;
		/// <summary>
		/// Starts as the shared default instance, which the OwnSectionSettings setter keeps reusing
		/// for equal values.
		/// </summary>
		private OwnSectionSettings mOwnSectionSettings = OwnSectionSettings.DefaultOwnSectionSettings;
		#endregion

		#region Public properties

    	
[UniqueElementsList]
    	public override CustodianObservableModelList<HierarchicalModel> Children
    	{
      			get { return mChildren; }
			// Bypasses the custodian: the field is replaced at once and only a change notification
			// is raised, with installUnloadedModelProxy set to false; the same pattern is used for
			// InputPins and OutputPins.
			set 
			{
				mChildren = value;
				RaisePropertyChanged("Children", installUnloadedModelProxy:false);
			}
		}

			[DictCustodianFlags(CustodianDictionaryFlag.OnlyModifyElements)]
    	public CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo> ChildrenInfos
    	{
      			get { return mChildrenInfos; }
    			set
			{
				// Passes the current dictionary as the old value; the field is replaced only
				// inside the lambda.
				Custodians.Instance.SettingValue(this, "ChildrenInfos", mChildrenInfos, value, aVal => mChildrenInfos = aVal);
			}
		}

    	public override CustodianObservableModelList<Pin> InputPins
    	{
      			get { return mInputPins; }
			set 
			{
				mInputPins = value;
				RaisePropertyChanged("InputPins", installUnloadedModelProxy:false);
			}
		}

    	public override CustodianObservableModelList<Pin> OutputPins
    	{
      			get { return mOutputPins; }
			set 
			{
				mOutputPins = value;
				RaisePropertyChanged("OutputPins", installUnloadedModelProxy:false);
			}
		}

		[ModelFramework.Attributes.LocalizedStringModelProperty()]
    	public override string DisplayName
    	{
      			// No backing field: the text is fetched from LocalizationHelper under this model
      			// and the key "DisplayName".
      			get { return LocalizationHelper.Instance.GetText(this, "DisplayName"); }
    			set
			{
			// The old value comes from the getter, i.e. the current localized text, and the lambda
			// writes the new text back through SetText instead of a field.
			Custodians.Instance.SettingValue(this, "DisplayName", DisplayName, value, aVal => 
			{
				LocalizationHelper.Instance.SetText(this, "DisplayName", aVal); 
				});
			}
		}

    	
    	[ModelDependencyReferenceableTypesConstraint()]
		[ApiExposedProperty()]
    	public CustodianObservableModelDependencyList Attachments
    	{
      			get { return mAttachments; }
    			set
			{
				Custodians.Instance.SettingValue(this, "Attachments", mAttachments, value, aVal => mAttachments = aVal);
			}
		}

    	
		public FeatureStorage FeatureStorage
    	{
      			get { return mFeatureStorage; }
			set 
			{
				// Only setter in this class that passes CustodianPropertyFlag.OwnedSubModel,
				// marking the feature storage as owned by this dialog.
				Custodians.Instance.SettingValue(this, "FeatureStorage", mFeatureStorage, value, aVal => mFeatureStorage = aVal, CustodianPropertyFlag.OwnedSubModel);
			}
		}

		
		/// <summary>
		/// Rect is a value type, so the getter returns a copy; changing that copy does not touch
		/// the model, and a whole new Rect must be assigned through the setter.
		/// </summary>
		public Rect PreviewImageViewBox
    	{
      			get { return mPreviewImageViewBox; }
    			set
			{
				Custodians.Instance.SettingValue(this, "PreviewImageViewBox", mPreviewImageViewBox, value, aVal => mPreviewImageViewBox = aVal);
			}
		}

		public PreviewImageViewBoxModes PreviewImageViewBoxMode
    	{
      			get { return mPreviewImageViewBoxMode; }
    			set
			{
				Custodians.Instance.SettingValue(this, "PreviewImageViewBoxMode", mPreviewImageViewBoxMode, value, aVal => mPreviewImageViewBoxMode = aVal);
			}
		}

    	
    	/// <summary>
    	/// These attributes restrict the referenced dependency to Asset models in the image file
    	/// category.
    	/// </summary>
    	[ModelDependencyAssetMimeTypeConstraint(FileCategory.Names.Image)]
		[AttachedCustodian(typeof(AttachedPreviewImageContainerCustodian))]
		[ModelDependencyTypeConstraint(typeof(Asset))]
		[ApiExposedProperty()]
    	public ModelDependency PreviewImageAsset
    	{
      			get { return mPreviewImageAsset; }
    			set
			{
				Custodians.Instance.SettingValue(this, "PreviewImageAsset", mPreviewImageAsset, value, aVal => mPreviewImageAsset = aVal);
			}
		}

		public string OptTechnicalName
    	{
      			get { return mOptTechnicalName; }
    			set
			{
				Custodians.Instance.SettingValue(this, "OptTechnicalName", mOptTechnicalName, value, aVal => mOptTechnicalName = aVal);
			}
		}

		    			public double AttachmentsStripSplitHeight
    	{
      			get { return mAttachmentsStripSplitHeight; }
    			set
			{
				// The stored float is widened to double so old and new values have the same type;
				// the lambda narrows it again, e.g. 70.123456789 is kept as about 70.12346.
				Custodians.Instance.SettingValue(this, "AttachmentsStripSplitHeight", (double)mAttachmentsStripSplitHeight, value, aVal => mAttachmentsStripSplitHeight = (float)aVal);
			}
		}

    	
		public CustodianObservableModelDictionary<ModelReference<DiagramItem>, SectionSettings> SectionSettings
    	{
      			get { return mSectionSettings; }
    			set
			{
				Custodians.Instance.SettingValue(this, "SectionSettings", mSectionSettings, value, aVal => mSectionSettings = aVal);
			}
		}

    	
		public OwnSectionSettings OwnSectionSettings
    	{
      			get { return mOwnSectionSettings; }
    			set
			{
				// When the incoming value equals the default, the shared DefaultOwnSectionSettings
				// itself is stored instead of the equal copy, so default settings always end up as
				// that one instance.
				Custodians.Instance.SettingValue(this, "OwnSectionSettings", mOwnSectionSettings, value, aVal => mOwnSectionSettings = aVal.Equals(Notes.OwnSectionSettings.DefaultOwnSectionSettings) ? Notes.OwnSectionSettings.DefaultOwnSectionSettings : aVal);
			}
		}

    		
    		#endregion


			#region Constructors

		public Dialog()
			:base()
			{
				//instanziate and assign by backing member to prevent touchig the custodian on instanziation
				mChildren = new CustodianObservableModelList<HierarchicalModel>(this, "Children");
				// Each collection receives this model and the same property name used by the
				// matching setter; Attachments, FeatureStorage and PreviewImageAsset are not
				// created here.
				mInputPins = new CustodianObservableModelList<Pin>(this, "InputPins");
				mOutputPins = new CustodianObservableModelList<Pin>(this, "OutputPins");
				mChildrenInfos = new CustodianObservableDictionary<ModelReference<BusinessModel>, ChildInfo>(this, "ChildrenInfos");
				mSectionSettings = new CustodianObservableModelDictionary<ModelReference<DiagramItem>, SectionSettings>(this, "SectionSettings");
		}

		#endregion


		#region Destructor ======

		/// <summary>
		/// Releases this class's own members first and calls base.Dispose last; Children, InputPins
		/// and OutputPins are not handled here.
		/// </summary>
		public override void Dispose()
		{
			#region Call dispose on each data member ====== CAUTION code maybe changed by disposing

			// Empties the attachment list and disposes its entries.
			mAttachments.ClearAndDispose();
			// WrappedDispose receives a lambda that resets through the property setter, so the
			// reset goes through Custodians.Instance.SettingValue like any other change.
			mPreviewImageAsset.WrappedDispose(() => PreviewImageAsset = null);
			mFeatureStorage.WrappedDispose(() => FeatureStorage = null);
			mChildrenInfos.ClearAndDispose();
			mSectionSettings.ClearAndDispose();
			// Runs only after this class's members have been released.
			base.Dispose();
			#endregion
		}

		#endregion

			/// <summary>Class schema for model class Dialog. Use to construct instances and get information about above schema class</summary>
		private static IClassSchema sClassSchema = null;

		/// <summary>
		/// Returns a static field that starts as null, so every Dialog instance reports the same
		/// class schema.
		/// </summary>
		[TransientModelProperty]
		public override IClassSchema ClassSchema { get { return sClassSchema; } }

			/// <summary>Interface schema for Attachments interface.</summary>
		private static IInterfaceSchema sAttachmentsInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema AttachmentsInterfaceSchema { get { return sAttachmentsInterfaceSchema; } }

			/// <summary>Interface schema for DisplayName interface.</summary>
		private static IInterfaceSchema sDisplayNameInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema DisplayNameInterfaceSchema { get { return sDisplayNameInterfaceSchema; } }

			/// <summary>Interface schema for FeatureStorage interface.</summary>
		private static IInterfaceSchema sFeatureStorageInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema FeatureStorageInterfaceSchema { get { return sFeatureStorageInterfaceSchema; } }

			/// <summary>Interface schema for Dialog interface.</summary>
		private static IInterfaceSchema sDialogInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema DialogInterfaceSchema { get { return sDialogInterfaceSchema; } }

			/// <summary>Interface schema for PreviewImageViewBox interface.</summary>
		private static IInterfaceSchema sPreviewImageViewBoxInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema PreviewImageViewBoxInterfaceSchema { get { return sPreviewImageViewBoxInterfaceSchema; } }

			/// <summary>Interface schema for PreviewImage interface.</summary>
		private static IInterfaceSchema sPreviewImageInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema PreviewImageInterfaceSchema { get { return sPreviewImageInterfaceSchema; } }

			/// <summary>Interface schema for BackgroundColor interface.</summary>
		private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;

		/// <summary>
		/// Unlike most schema getters here, this one overrides a base member, as do
		/// DiagramItemInterfaceSchema, ShortIdInterfaceSchema and ParentInterfaceSchema.
		/// </summary>
		[TransientModelProperty]
		public override IInterfaceSchema BackgroundColorInterfaceSchema { get { return sBackgroundColorInterfaceSchema; } }

			/// <summary>Interface schema for DiagramItem interface.</summary>
		private static IInterfaceSchema sDiagramItemInterfaceSchema = null;

		[TransientModelProperty]
		public override IInterfaceSchema DiagramItemInterfaceSchema { get { return sDiagramItemInterfaceSchema; } }

			/// <summary>Interface schema for ShortId interface.</summary>
		private static IInterfaceSchema sShortIdInterfaceSchema = null;

		[TransientModelProperty]
		public override IInterfaceSchema ShortIdInterfaceSchema { get { return sShortIdInterfaceSchema; } }

			/// <summary>Interface schema for OptTechnicalName interface.</summary>
		private static IInterfaceSchema sOptTechnicalNameInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema OptTechnicalNameInterfaceSchema { get { return sOptTechnicalNameInterfaceSchema; } }

			/// <summary>Interface schema for Parent interface.</summary>
		private static IInterfaceSchema sParentInterfaceSchema = null;

		[TransientModelProperty]
		public override IInterfaceSchema ParentInterfaceSchema { get { return sParentInterfaceSchema; } }

			/// <summary>Interface schema for Children interface.</summary>
		private static IInterfaceSchema sChildrenInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema ChildrenInterfaceSchema { get { return sChildrenInterfaceSchema; } }

			/// <summary>Interface schema for ConnectableModel interface.</summary>
		private static IInterfaceSchema sConnectableModelInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema ConnectableModelInterfaceSchema { get { return sConnectableModelInterfaceSchema; } }

			/// <summary>Interface schema for ChildrenInfos interface.</summary>
		private static IInterfaceSchema sChildrenInfosInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema ChildrenInfosInterfaceSchema { get { return sChildrenInfosInterfaceSchema; } }

			/// <summary>Interface schema for SectionSettings interface.</summary>
		private static IInterfaceSchema sSectionSettingsInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema SectionSettingsInterfaceSchema { get { return sSectionSettingsInterfaceSchema; } }

			/// <summary>Interface schema for OwnSectionSettings interface.</summary>
		private static IInterfaceSchema sOwnSectionSettingsInterfaceSchema = null;

		[TransientModelProperty]
		public IInterfaceSchema OwnSectionSettingsInterfaceSchema { get { return sOwnSectionSettingsInterfaceSchema; } }

		/// <summary>
		/// Resolved once during static initialization for typeof(Dialog) and shared by TypeInfo and
		/// StaticTypeInfo.
		/// </summary>
		private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Dialog));

		[TransientModelProperty]
		public override TypeInfo TypeInfo { get { return sTypeInfo; } }

		/// <summary>
		/// Gives callers the same type information without needing a Dialog instance.
		/// </summary>
		[TransientModelProperty]
		public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

	}
}
