/*
 * Defines the journey model, a sealed diagram item that owns its journey points, attachments,
 * player characters and namespaces, and carries journey state, settings, preview image data and
 * snapshot-only record mode data. Nearly every property setter hands the old value, the new value
 * and an assignment callback to Custodians.Instance.SettingValue, which performs the write;
 * SimulationViewMode alone writes its field directly. The four lists are created in the
 * constructor, bound to their owning property, and are cleared and disposed in Dispose before the
 * single-valued children. Schema getters return static fields shared by all instances.
 */
namespace ZenreLio.Journeys
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using Elravo.ModelFramework;
	using Elravo.ModelFramework.Attributes;
	using Elravo.ModelFramework.Custodian;
	using Elravo.ModelFramework.Schema;
	using Elravo.ModelFramework.Utils;
	using ZenreLio.Assets.Tools;
	using Elravo.Tools.StaticUtils;


	[Elravo.ModelFramework.Schema.ClassId(64)]
	[VersionAttribute(2)]
	[HasOptTechnicalName("Jrn")]
	public sealed class Journey : DiagramItem, IJourney
	{
		#region Script Generated

		/// <summary>
		/// Signals ModelRepository.Instance.ChainingFinished for each journey point in list order,
		/// and only then lets the base class finish chaining for the journey itself.
		/// </summary>
		public sealed override void InvokeModelChained()
		{
			foreach (JourneyPoint item in JourneyPoints)
			{
				ModelRepository.Instance.ChainingFinished(item);
			}

			base.InvokeModelChained();
		}

		#endregion

		#region Custom Properties


		/// <summary>
		/// Uses a plain field write and RaisePropertyChanged instead of the custodian path, and
		/// raises the notification on every assignment, even when the value is unchanged; the field
		/// starts as SimulationViewModes.Designer.
		/// </summary>
		[TransientModelProperty]
		public SimulationViewModes SimulationViewMode 
		{
			get 
			{
				return mSimulationViewMode;
			}

			set
			{
				mSimulationViewMode = value;
				this.RaisePropertyChanged(() => this.SimulationViewMode);
			} 
		}
		#endregion

		#region Schema Definition

		/// <exclude />
		[TransientModelProperty]
		public sealed override IClassSchema ClassSchema
		{
			// Returns the static schema field shared by every Journey instance; the other
			// interface schema getters below follow the same pattern.
			get
			{
				return sClassSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public IInterfaceSchema AttachmentsInterfaceSchema
		{
			get
			{
				return sAttachmentsInterfaceSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public IInterfaceSchema DisplayNameInterfaceSchema
		{
			get
			{
				return sDisplayNameInterfaceSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public sealed override IInterfaceSchema BackgroundColorInterfaceSchema
		{
			get
			{
				return sBackgroundColorInterfaceSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public sealed override IInterfaceSchema DiagramItemInterfaceSchema
		{
			get
			{
				return sDiagramItemInterfaceSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public IInterfaceSchema JourneyInterfaceSchema
		{
			get
			{
				return sJourneyInterfaceSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public IInterfaceSchema PreviewImageViewBoxInterfaceSchema
		{
			get
			{
				return sPreviewImageViewBoxInterfaceSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public IInterfaceSchema PreviewImageInterfaceSchema
		{
			get
			{
				return sPreviewImageInterfaceSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public sealed override IInterfaceSchema ShortIdInterfaceSchema
		{
			get
			{
				return sShortIdInterfaceSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public IInterfaceSchema OptTechnicalNameInterfaceSchema
		{
			get
			{
				return sOptTechnicalNameInterfaceSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public IInterfaceSchema NamespacesInterfaceSchema
		{
			get
			{
				return sNamespacesInterfaceSchema;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public sealed override TypeInfo TypeInfo
		{
			get
			{
				return sTypeInfo;
			}
		}

		/// <exclude />
		[TransientModelProperty]
		public static TypeInfo StaticTypeInfo
		{
			// Gives the same TypeInfo as the instance TypeInfo property without needing an object.
			get
			{
				return sTypeInfo;
			}
		}



		#endregion





		#region Custom Types and Attributes

		[ApiExposedProperty]
		[LocalizedStringModelProperty]
		public sealed override string DisplayName
		{
			get
			{
				// There is no backing field: the text is stored and read through
				// LocalizationHelper, keyed by this object and the DisplayName property
				// expression.
				return LocalizationHelper.Instance.GetText(this, () => DisplayName);
			}

			set
			{
				// The current localized text is passed as the old value, and the custodian's
				// callback is what writes the new text into LocalizationHelper.
				Custodians.Instance.SettingValue(this, () => DisplayName, this.DisplayName, value, val =>
				{
					LocalizationHelper.Instance.SetText(this, () => DisplayName, val);
				});
			}
		}

		#endregion

		#region Actual Implementation

		/// <exclude />
		private CustodianObservableModelDependencyList mAttachments;
		/// <exclude />
		private CustodianObservableModelDependencyList mPlayerCharacters;
		/// <exclude />
		private CustodianObservableModelList<JourneyPoint> mJourneyPoints;
		/// <exclude />
		private CustodianObservableModelList<ZenreLio.Scripting.Namespace> mSnapshotNamespaces;
		private JourneyStates mJourneyState;
		private JourneySettings mJourneySettings;
		private ModelDependency mPreviewImageAsset;
		private SimulationViewModes mSimulationViewMode = SimulationViewModes.Designer;
		private PreviewImageViewBoxModes mPreviewImageViewBoxMode;
		private Elravo.ModelFramework.Serialization.SnapshotSerializer.SerializedModelInformation mRecordModeBackup;
		private int mPresetPathStartIndex;

		/// <summary>
		/// Defaults to true, so overridden variables are kept unless a caller turns this off.
		/// </summary>
		private bool mKeepOverridenVariables = true;

		private uint mVariableSnapshotChecksum;

		/// <summary>
		/// Starts as a zero-size rectangle at the origin.
		/// </summary>
		private System.Windows.Rect mPreviewImageViewBox = new System.Windows.Rect(0, 0, 0, 0);
		/// <summary>
		/// Starts empty rather than null, because the PresetPath setter compares against it with
		/// SequenceEqual.
		/// </summary>
		private List<ModelReference<BusinessModel>> mPresetPath = new List<ModelReference<BusinessModel>>();

		private string mOptTechnicalName = string.Empty;
		public string OptTechnicalName
		{
			get
			{
				return this.mOptTechnicalName;
			}
			set
			{
				// Passes the backing field as the old value; the lambda is where the field is
				// actually written.
				Custodians.Instance.SettingValue(this, () => this.OptTechnicalName, this.mOptTechnicalName, value, aVal => this.mOptTechnicalName = aVal);
			}
		}

		///<summary>Constructor.</summary>
		public Journey()
		{
			// Each list receives this journey as owner and an expression naming the property it
			// backs; the Namespaces list is stored in mSnapshotNamespaces.
			mAttachments = new CustodianObservableModelDependencyList(this, () => Attachments);
			mPlayerCharacters = new CustodianObservableModelDependencyList(this, () => PlayerCharacters);
			mJourneyPoints = new CustodianObservableModelList<JourneyPoint>(this, () => JourneyPoints);
			mSnapshotNamespaces = new CustodianObservableModelList<ZenreLio.Scripting.Namespace>(this, () => Namespaces);
		}

		/// <exclude />
		public sealed override void Dispose()
		{
			// The lists are emptied and disposed first, then the settings and preview image asset,
			// then the base class.
			mAttachments.ClearAndDispose();
			mPlayerCharacters.ClearAndDispose();
			mJourneyPoints.ClearAndDispose();
			mSnapshotNamespaces.ClearAndDispose();

			// Besides the object to dispose, WrappedDispose gets a callback that assigns null
			// through the public property, so the reset also goes through the custodian setter.
			WrappedDisposeMethods.WrappedDispose(mJourneySettings, () => this.JourneySettings = null);
			WrappedDisposeMethods.WrappedDispose(mPreviewImageAsset, () => PreviewImageAsset = null);

			base.Dispose();
		}

		#endregion

		/// <summary>
		/// Class and interface schemas are static, so all instances share one set; each starts as
		/// null here.
		/// </summary>
		private static IClassSchema sClassSchema = null;
		private static IInterfaceSchema sAttachmentsInterfaceSchema = null;
		private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
		private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
		private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
		private static IInterfaceSchema sJourneyInterfaceSchema = null;
		private static IInterfaceSchema sPreviewImageViewBoxInterfaceSchema = null;
		private static IInterfaceSchema sPreviewImageInterfaceSchema = null;
		private static IInterfaceSchema sShortIdInterfaceSchema = null;
		private static IInterfaceSchema sOptTechnicalNameInterfaceSchema = null;
		private static IInterfaceSchema sNamespacesInterfaceSchema = null;
		/// <summary>
		/// Resolved once when the type is initialized and returned by both TypeInfo and
		/// StaticTypeInfo.
		/// </summary>
		private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Journey));

		[ApiExposedProperty]
		[ModelPropertyReadOnlyInTemporaryState]
		[ZenreLio.General.ModelDependencyReferenceableTypesConstraint]
		public CustodianObservableModelDependencyList Attachments
		{
			get
			{
				return mAttachments;
			}

			set
			{
				// Replacing the whole list goes through the custodian like any scalar value, with
				// the old list instance passed as the previous value.
				Custodians.Instance.SettingValue(this, () => Attachments, mAttachments, value, aVal => mAttachments = aVal);
			}
		}

		[ModelPropertyReadOnlyInTemporaryState]
		[ModelDependencyTypeConstraint(typeof(ZenreLio.Entities.Entity))]
		public CustodianObservableModelDependencyList PlayerCharacters
		{
			get
			{
				return mPlayerCharacters;
			}

			set
			{
				Custodians.Instance.SettingValue(this, () => PlayerCharacters, mPlayerCharacters, value, aVal => mPlayerCharacters = aVal);
			}
		}

		[ApiExposedProperty(ReadOnly = true)]
		public CustodianObservableModelList<JourneyPoint> JourneyPoints
		{
			get
			{
				return mJourneyPoints;
			}

			set
			{
				// Unlike Attachments and PlayerCharacters, this list setter passes
				// CustodianPropertyFlag.Observable, as do JourneySettings, RecordModeBackup,
				// PresetPath, PresetPathStartIndex and Namespaces.
				Custodians.Instance.SettingValue(this, () => JourneyPoints, mJourneyPoints, value, aVal => mJourneyPoints = aVal, CustodianPropertyFlag.Observable);
			}
		}

		[ApiExposedProperty(ReadOnly = true)]
		public JourneyStates JourneyState
		{
			get
			{
				return mJourneyState;
			}

			set
			{
				// Although exposed to the API as read-only, the setter is public and routes
				// through the custodian like the others.
				Custodians.Instance.SettingValue(this, () => JourneyState, mJourneyState, value, aVal => mJourneyState = aVal);
			}
		}

		public JourneySettings JourneySettings
		{
			get
			{
				return mJourneySettings;
			}

			set
			{
				Custodians.Instance.SettingValue(this, () => JourneySettings, mJourneySettings, value, aVal => mJourneySettings = aVal, CustodianPropertyFlag.Observable);
			}
		}

		[ModelPropertySerializationContexts(Elravo.ModelFramework.Serialization.ConverterContext.Contexts.Snapshots)]
		[MutableModelProperty]
		[TransientModelProperty]
		public Elravo.ModelFramework.Serialization.SnapshotSerializer.SerializedModelInformation RecordModeBackup
		{
			get
			{
				return mRecordModeBackup;
			}

			set
			{
				Custodians.Instance.SettingValue(this, () => RecordModeBackup, mRecordModeBackup, value, aVal => mRecordModeBackup = aVal, CustodianPropertyFlag.Observable);
			}
		}

		[MutableModelProperty]
		[TransientModelProperty]
		[ModelPropertySerializationContexts(Elravo.ModelFramework.Serialization.ConverterContext.Contexts.Snapshots)]
		public List<ModelReference<BusinessModel>> PresetPath
		{
			get
			{
				return mPresetPath;
			}

			set
			{
				// Compares element by element, so assigning a different list with equal elements
				// in the same order is ignored and the existing list instance is kept; for
				// example, assigning a new empty list to the initial empty field changes nothing.
				// A null value makes SequenceEqual throw ArgumentNullException before the
				// custodian is called.
				if (!mPresetPath.SequenceEqual(value))
				{
					Custodians.Instance.SettingValue(this, () => PresetPath, mPresetPath, value, aVal => mPresetPath = aVal, CustodianPropertyFlag.Observable);
				}
			}
		}

		[TransientModelProperty]
		[ModelPropertySerializationContexts(Elravo.ModelFramework.Serialization.ConverterContext.Contexts.Snapshots)]
		[MutableModelProperty]
		public int PresetPathStartIndex
		{
			get
			{
				return mPresetPathStartIndex;
			}

			set
			{
				Custodians.Instance.SettingValue(this, () => PresetPathStartIndex, mPresetPathStartIndex, value, aVal => mPresetPathStartIndex = aVal, CustodianPropertyFlag.Observable);
			}
		}

		[ModelPropertyReadOnlyInTemporaryState]
		public System.Windows.Rect PreviewImageViewBox
		{
			get
			{
				return mPreviewImageViewBox;
			}

			set
			{
				Custodians.Instance.SettingValue(this, () => PreviewImageViewBox, mPreviewImageViewBox, value, aVal => mPreviewImageViewBox = aVal);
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
				Custodians.Instance.SettingValue(this, () => PreviewImageViewBoxMode, mPreviewImageViewBoxMode, value, aVal => mPreviewImageViewBoxMode = aVal);
			}
		}

		[ModelDependencyAssetMimeTypeConstraint(ZalreZo.Data.FileCategory.Names.Image)]
		[AttachedCustodian(typeof(ZenreLio.Tools.AttachedPreviewImageContainerCustodian))]
		[ModelPropertyReadOnlyInTemporaryState]
		[ApiExposedProperty]
		[ModelDependencyTypeConstraint(typeof(ZenreLio.Assets.Asset))]
		public ModelDependency PreviewImageAsset
		{
			get
			{
				return mPreviewImageAsset;
			}

			set
			{
				// Dispose also clears this value by assigning null through this setter.
				Custodians.Instance.SettingValue(this, () => PreviewImageAsset, mPreviewImageAsset, value, aVal => mPreviewImageAsset = aVal);
			}
		}

		[ApiExposedProperty(ReadOnly = true)]
		public CustodianObservableModelList<ZenreLio.Scripting.Namespace> Namespaces 
		{ 
			get
			{
				return mSnapshotNamespaces;
			}
			set
			{
				// Namespaces is the public name for the mSnapshotNamespaces list, so the
				// expression and the field must stay paired here and in the constructor.
				Custodians.Instance.SettingValue(this, () => Namespaces, mSnapshotNamespaces, value, aVal => mSnapshotNamespaces = aVal, CustodianPropertyFlag.Observable);
			}
		}

		public uint VariableSnapshotChecksum
		{
			get
			{
				return mVariableSnapshotChecksum;
			}

			set
			{
				Custodians.Instance.SettingValue(this, () => VariableSnapshotChecksum, mVariableSnapshotChecksum, value, aVal => mVariableSnapshotChecksum = aVal);
			}
		}

		public bool KeepOverridenVariables
		{
			get
			{
				return mKeepOverridenVariables;
			}

			set
			{
				Custodians.Instance.SettingValue(this, () => KeepOverridenVariables, mKeepOverridenVariables, value, aVal => mKeepOverridenVariables = aVal);
			}
		}
	}
}
