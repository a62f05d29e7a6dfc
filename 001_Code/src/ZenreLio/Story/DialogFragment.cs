/*
 * Defines the dialog fragment model: a connectable model with a speaker entity, localized preview
 * text and stage directions, feature storage, an optional technical name, section settings and
 * input and output pin lists. Most setters hand the owner, property name, old value, new value and
 * a field-writing lambda to Custodians.Instance.SettingValue rather than writing fields directly.
 * The two localized texts are read and written through LocalizationHelper, so this class keeps no
 * field for them. The display name is computed lazily and cached until it is invalidated. Schema
 * and type info come from static fields shared by every instance.
 */
using System;
using System.ComponentModel;
using Elravo.Localization;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Diff;
using Elravo.ModelFramework.Diff.Operations;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.Views;
using Elravo.ModelFramework.Xml.Adapters;
using ZenreLio.Entities;
using ZenreLio.General.ModelCustomization;
using ZenreLio.Journeys;
using ZenreLio.Notes;
using ZenreLio.Story.Tools;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.Story
{
	[ApiExposedProperty("DialogueFragment", true)]
	[Version(6)]
	[ClassId(75)]
	[HasOptTechnicalName("DFr")]
	public sealed class DialogFragment : ConnectableModel, IDialogFragment, IModelWithFeatureStorage, IJourneyStart, IModelWithCachedDisplayName, IModelWithOptTechnicalName, IModelWithOwnSectionSettings
	{
		#region Fields

		/// <summary>
		/// Each schema field starts as null and is returned unchanged by its matching schema
		/// property, so all instances share one value per schema.
		/// </summary>
		private static IClassSchema sClassSchema = null;
		private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
		private static IInterfaceSchema sFeatureStorageInterfaceSchema = null;
		private static IInterfaceSchema sDialogFragmentInterfaceSchema = null;
		private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
		private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
		private static IInterfaceSchema sShortIdInterfaceSchema = null;
		private static IInterfaceSchema sOptTechnicalNameInterfaceSchema = null;
		private static IInterfaceSchema sConnectableModelInterfaceSchema = null;
		private static IInterfaceSchema sOwnSectionSettingsInterfaceSchema = null;
		/// <summary>
		/// Computed once for the type during static initialization; both StaticTypeInfo and
		/// TypeInfo return this same object.
		/// </summary>
		private readonly static TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(DialogFragment));

		/// <summary>
		/// Starts as an empty string, not null.
		/// </summary>
		private string mOptTechnicalName = string.Empty;
		private ModelDependency mEntity;
		/// <summary>
		/// Starts as the shared default instance, and the setter keeps it as that instance whenever
		/// an equal value is assigned.
		/// </summary>
		private OwnSectionSettings mOwnSectionSettings = OwnSectionSettings.DefaultOwnSectionSettings;
		private FeatureStorage mFeatureStorage;
		private CustodianObservableModelList<Pin> mInputPins;
		private CustodianObservableModelList<Pin> mOutputPins;
		/// <summary>
		/// Null means the display name has not been computed yet or was invalidated.
		/// </summary>
		private string mDisplayNameCache;

		#endregion Fields

		#region Properties

		[TransientModelProperty]
		public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

		[CalculatedModelProperty, MutableModelProperty, LocalizedStringModelProperty]
		public override string DisplayName
		{
			get
			{
				// If UpdateDisplayNameCache finds an empty name, the cache stays null, so every
				// later read calls the helper again until a non-empty name appears.
				return mDisplayNameCache ?? UpdateDisplayNameCache();
			}
			set
			{
				// The assigned value is ignored: the cache is cleared and the custodian is told
				// that a calculated value was set, so the next read recomputes the name.
				InvalidateDisplayNameCache();
				Custodians.Instance.SettingCalculatedValue<string>(this, "DisplayName");
			}
		}
		public override CustodianObservableModelList<Pin> InputPins
		{
			get { return mInputPins; }
			set
			{
				// Swaps in the list without going through the custodian; only a change
				// notification is raised.
				mInputPins = value;
				RaisePropertyChanged("InputPins", false);
			}
		}
		public override CustodianObservableModelList<Pin> OutputPins
		{
			get { return mOutputPins; }
			set
			{
				mOutputPins = value;
				RaisePropertyChanged("OutputPins", false);
			}
		}
		[ModelDependencyConstraintValueConverter(typeof(MultiLanguageTextConverter)), TransientModelProperty]
		public override IMultiLanguageText DisplayNameMultiLanguageText
		{
			get
			{
				return base.DisplayNameMultiLanguageText;
			}
		}			

		[LocalizedStringModelProperty, ApiExposedProperty("MenuText", true)]
		public string PreviewText
		{
			// The getter result also serves as the old value that the setter passes to the
			// custodian.
			get { return LocalizationHelper.Instance.GetText(this, "PreviewText"); }
			set
			{
				Custodians.Instance.SettingValue(this, "PreviewText", PreviewText, value,
					aVal => LocalizationHelper.Instance.SetText(this, "PreviewText", aVal));
			}
		}
		[ApiExposedProperty, LocalizedStringModelProperty]
		public string StageDirections
		{
			get { return LocalizationHelper.Instance.GetText(this, "StageDirections"); }
			set
			{
				Custodians.Instance.SettingValue(this, "StageDirections", StageDirections, value,
					aVal => LocalizationHelper.Instance.SetText(this, "StageDirections", aVal));
			}
		}
		[ModelDependencyTypeConstraint(new Type[] {typeof(Entity)})]
		[AttachedCustodian(typeof(AttachedIndirectRaisingUndoRedoCustodianDisplayName))]
		[ApiExposedProperty("Speaker", true)]
		public ModelDependency Entity
		{
			get { return mEntity; }
			set
			{
				// The lambda is the only place that writes mEntity, so assignments reach the field
				// only through the custodian.
				Custodians.Instance.SettingValue(this, "Entity", mEntity, value, aVal => { mEntity = aVal; });
			}
		}
		public FeatureStorage FeatureStorage
		{
			get { return mFeatureStorage; }
			set
			{
				// Unlike the other setters, this one passes CustodianPropertyFlag.NoRecursion.
				Custodians.Instance.SettingValue(this, "FeatureStorage", mFeatureStorage, value, aVal => { mFeatureStorage = aVal; }, CustodianPropertyFlag.NoRecursion);
			}
		}
		public string OptTechnicalName
		{
			get { return mOptTechnicalName; }
			set
			{
				Custodians.Instance.SettingValue(this, "OptTechnicalName", mOptTechnicalName, value, aVal => { mOptTechnicalName = aVal; });
			}
		}
		public OwnSectionSettings OwnSectionSettings
		{
			get { return mOwnSectionSettings; }
			set
			{
				// Any value equal to the default is replaced by the shared default instance before
				// it is stored.
				Custodians.Instance.SettingValue(this, "OwnSectionSettings", mOwnSectionSettings, value,
					aVal => { mOwnSectionSettings = aVal.Equals(OwnSectionSettings.DefaultOwnSectionSettings) ? OwnSectionSettings.DefaultOwnSectionSettings : aVal; });
			}
		}

		#endregion Properties

		#region Construction, initialization, destruction

		public DialogFragment()
		{
			// Each list is tied to this model and to the name of the property that exposes it.
			mInputPins = new CustodianObservableModelList<Pin>(this, "InputPins");
			mOutputPins = new CustodianObservableModelList<Pin>(this, "OutputPins");
		}

		public override void Dispose()
		{
			// Clearing goes through the Entity and FeatureStorage setters, so the custodian sees
			// both values set to null before the base class disposes.
			WrappedDisposeMethods.WrappedDispose(mEntity, () => Entity = null);
			WrappedDisposeMethods.WrappedDispose(mFeatureStorage, () => FeatureStorage = null);
			base.Dispose();
		}
		public void InvalidateDisplayNameCache()
		{
			mDisplayNameCache = null;
		}
		/// <summary>
		/// A null name from StoryHelper becomes an empty string. Only a non-empty name is cached
		/// and raises a DisplayName change; an empty string is returned without changing the cache.
		/// </summary>
		public string UpdateDisplayNameCache()
		{
			string name = StoryHelper.GetDialogFragmentName(this) ?? string.Empty;
			if (!string.IsNullOrEmpty(name))
			{
				mDisplayNameCache = name;
				RaisePropertyChanged("DisplayName", false);
			}
			return name;
		}

		#endregion Construction, initialization, destruction

		#region Schema interfaces

		/// <summary>
		/// Each schema property below returns its static field and holds no per-instance state.
		/// </summary>
		[TransientModelProperty]
		public override IClassSchema ClassSchema { get { return sClassSchema; } }
		[TransientModelProperty]
		public IInterfaceSchema DisplayNameInterfaceSchema { get { return sDisplayNameInterfaceSchema; } }
		[TransientModelProperty]
		public IInterfaceSchema FeatureStorageInterfaceSchema { get { return sFeatureStorageInterfaceSchema; } }
		[TransientModelProperty]
		public IInterfaceSchema DialogFragmentInterfaceSchema { get { return sDialogFragmentInterfaceSchema; } }
		[TransientModelProperty]
		public override IInterfaceSchema BackgroundColorInterfaceSchema { get { return sBackgroundColorInterfaceSchema; } }
		[TransientModelProperty]
		public override IInterfaceSchema DiagramItemInterfaceSchema { get { return sDiagramItemInterfaceSchema; } }
		[TransientModelProperty]
		public override IInterfaceSchema ShortIdInterfaceSchema { get { return sShortIdInterfaceSchema; } }
		[TransientModelProperty]
		public IInterfaceSchema OptTechnicalNameInterfaceSchema { get { return sOptTechnicalNameInterfaceSchema; } }
		[TransientModelProperty]
		public IInterfaceSchema ConnectableModelInterfaceSchema { get { return sConnectableModelInterfaceSchema; } }
		[TransientModelProperty]
		public IInterfaceSchema OwnSectionSettingsInterfaceSchema { get { return sOwnSectionSettingsInterfaceSchema; } }

		#endregion Schema interfaces

		#region Implementation of IModelBase

		/// <summary>
		/// Returns the same object as StaticTypeInfo.
		/// </summary>
		[TransientModelProperty]
		public override TypeInfo TypeInfo { get { return sTypeInfo; } }

		#endregion
	}
}
