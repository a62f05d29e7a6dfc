/*
 * Defines data models for a world or map editor, built on a property-change framework.
 * WorldsFolder is a system folder with a fixed identity. Spot is a diagram item whose settable
 * properties store their state in private fields but hand every change, with old and new value, to
 * Custodians.Instance.SettingValue together with a lambda that writes the field. LocationCustodian
 * is registered for Location; when a Location is activated, it copies per-item-kind display-name
 * defaults from the first ProjectSettingsLocation in the repository. CWorldPoint maps world-point
 * property identifiers to their names and to schema entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using ZalreZo.Data;
using ZenreLio.Assets;
using ZenreLio.Assets.Tools;
using ZenreLio.Tools;
using ZenreLio.Worlds.Tools;
using Elravo.Books.Models.TextContainer;
using Elravo.Books.Models.TextContainer.Tools;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization;
using Elravo.Treasures.Models.Treasures;
using Elravo.Treasures.Models.Treasures.Tools;
using ZenreLio.Worlds;
using ZenreLio.Worlds.Tools;
namespace ZenreLio.Worlds
{
	//==============================
	// WorldsFolder
	//==============================
	#region WorldsFolder
	[ApiExposedProperty("Locations", true)]
	[ClassId(85), Version(4)]
	public sealed class WorldsFolder : SystemFolder, IWorldsFolder
	{
		#region constructor
		/// <summary>
		/// Holds the same text as the name given to the ApiExposedProperty attribute on this class.
		/// </summary>
		public const string cTechnicalName = "Locations"; 
		
		/// <summary>
		/// Built once from a constant Guid and passed to the base constructor, so every
		/// WorldsFolder instance carries this same id.
		/// </summary>
		public static readonly ulong sId = InstanceIdManager.CreateFixedId(new Guid("{CB425C60-DC5F-4FA1-A32F-BC05307C1FB0}")); 
		
		/// <summary>
		/// Holds the same text as the system name literal that the constructor passes to the base
		/// class.
		/// </summary>
		public static readonly string WorldsFolderSystemName = "ELRAVO_worldsFolder"; 
		
		/// <summary>
		/// Takes no arguments because identity and system name are both fixed, so a new instance
		/// cannot differ in either.
		/// </summary>
		public WorldsFolder() : base(sId, "ELRAVO_worldsFolder")
		{
		}
		
		#endregion constructor
		
		#region InterfaceSchemas
		/// <summary>
		/// The schema backing fields in this region are static, so all instances share one value
		/// per schema, and each getter returns whatever is stored there, starting from null.
		/// </summary>
		[TransientModelProperty]
		public override IClassSchema ClassSchema { get { return sClassSchema; } }
		private static IClassSchema sClassSchema = null;
		
		[TransientModelProperty]
		public override IInterfaceSchema BackgroundColorInterfaceSchema { get { return sBackgroundColorInterfaceSchema; } }
		private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
		
		[TransientModelProperty]
		public override IInterfaceSchema DiagramItemInterfaceSchema { get { return sDiagramItemInterfaceSchema; } }
		private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
		
		[TransientModelProperty]
		public override IInterfaceSchema ShortIdInterfaceSchema { get { return sShortIdInterfaceSchema; } }
		private static IInterfaceSchema sShortIdInterfaceSchema = null;
		#endregion InterfaceSchemas
		
		#region Properties Typeinfo
		/// <summary> Cached TypeInfo for fast access at StaticTypeInfo and TypeInfo properties. </summary>
		private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(WorldsFolder));
		
		/// <summary>
		/// Returns the same static object as StaticTypeInfo, so code with or without an instance
		/// gets the same type information.
		/// </summary>
		[TransientModelProperty]
		public override TypeInfo TypeInfo { get { return sTypeInfo; } }
		
		[TransientModelProperty]
		public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }
		#endregion Properties Typeinfo

	}
	#endregion WorldsFolder
	
	//==============================
	// Spot
	//==============================
	#region Spot
	[ClassId(83), Version(6)]
	[HasOptTechnicalName("Spt")]
	public sealed class Spot : DiagramItem, ISpot
	{
		/// <summary>
		/// These initializers set the state of a new Spot; they write the fields directly, so no
		/// custodian sees these starting values.
		/// </summary>
		bool mDropShadow = true;
		ModelDependency mPreviewImageAsset = null;
		/// <summary>
		/// A zero-sized box at the origin is the default until a view box is set.
		/// </summary>
		Rect mPreviewImageViewBox = new Rect(0.0, 0.0, 0.0, 0.0);
		PreviewImageViewBoxModes mPreviewImageViewBoxMode;
		FeatureStorage mFeatureStorage = null;
		string mOptTechnicalName = String.Empty;
		Elravo.ModelFramework.CVisibility.VisibilityModes mVisibility = Elravo.ModelFramework.CVisibility.VisibilityModes.Visible;
		Elravo.ModelFramework.CSelectability.SelectabilityModes mSelectability = Elravo.ModelFramework.CSelectability.SelectabilityModes.Selectable;
		/// <summary>
		/// No initializer here, so both style fields start at the enum value 0, like
		/// mPreviewImageViewBoxMode and mOutlineStyle.
		/// </summary>
		SpotStyleKinds mSpotStyleKind;
		LocationMarkerSizes mSpotStyleSize;
		bool mShowDisplayName = true;
		/// <summary>
		/// Display names default to white text at size 11, shown with a drop shadow.
		/// </summary>
		Elravo.ModelFramework.Types.Color mDisplayNameColor = new Elravo.ModelFramework.Types.Color(Colors.White);
		int mDisplayNameSize = 11;
		/// <summary>
		/// Only Alpha is set, so the other components keep the Color type's defaults while the
		/// outline stays fully opaque.
		/// </summary>
		Elravo.ModelFramework.Types.Color mOutlineColor = new Elravo.ModelFramework.Types.Color() { Alpha = 1.0f };
		double mOutlineSize = 1.0;
		OutlineStyle mOutlineStyle;
		
		/// <summary>
		/// Localized string:
		///
		///Name for the display in the diagram.
		///
		/// </summary>
		[LocalizedStringModelProperty()]
		public override string DisplayName
		{
			// The text has no field on this class; it is read from and written to
			// LocalizationHelper under the key "DisplayName" for this object.
			get { return LocalizationHelper.Instance.GetText(this, "DisplayName"); }
			set
			{
				// The old value passed is read back through the getter from the localization
				// helper, and the applier lambda writes the new text there, not into a field.
				Custodians.Instance.SettingValue(this,
					"DisplayName",
					this.DisplayName,
					value,
					(aVal) => { LocalizationHelper.Instance.SetText(this, "DisplayName", aVal); },
					CustodianPropertyFlag.None);
			}
		}
		
		public Rect PreviewImageViewBox
		{
			get
			{
				return this.mPreviewImageViewBox;
			}
			set
			{
				// Like every custodian-based setter in this class, it passes the property name,
				// the current field, the new value and an applier lambda; the field changes only
				// when that lambda runs.
				Custodians.Instance.SettingValue(this,
					"PreviewImageViewBox",
					mPreviewImageViewBox,
					value,
					(aVal) => { this.mPreviewImageViewBox = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		public PreviewImageViewBoxModes PreviewImageViewBoxMode
		{
			get
			{
				return this.mPreviewImageViewBoxMode;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"PreviewImageViewBoxMode",
					mPreviewImageViewBoxMode,
					value,
					(aVal) => { this.mPreviewImageViewBoxMode = aVal; },
					CustodianPropertyFlag.None);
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
				// The only setter here that passes ObserveCollectionChanges instead of None, so
				// the custodian is told that FeatureStorage has contents whose changes it should
				// watch, not just a replaced reference.
				Custodians.Instance.SettingValue(this,
					"FeatureStorage",
					mFeatureStorage,
					value,
					(aVal) => { this.mFeatureStorage = aVal; },
					CustodianPropertyFlag.ObserveCollectionChanges);
			}
		}
		
		/// <summary>
		/// Preview image.
		/// </summary>
		[ApiExposedProperty()]
		[AttachedCustodian(typeof(AttachedPreviewImageContainerCustodian))]
		[ModelDependencyAssetMimeTypeConstraint(FileCategory.Names.Image)]
		[ModelDependencyTypeConstraint(typeof(Asset))]
		public ModelDependency PreviewImageAsset
		{
			get
			{
				return this.mPreviewImageAsset;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"PreviewImageAsset",
					mPreviewImageAsset,
					value,
					(aVal) => { this.mPreviewImageAsset = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		///Short name for technical purposes in scripting.
		/// </summary>
		public string OptTechnicalName
		{
			get
			{
				return this.mOptTechnicalName;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"OptTechnicalName",
					mOptTechnicalName,
					value,
					(aVal) => { this.mOptTechnicalName = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// The visibility mode of the link or item in preview
		/// </summary>
		[ApiExposedProperty()]
		public Elravo.ModelFramework.CVisibility.VisibilityModes Visibility
		{
			get
			{
				return this.mVisibility;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"Visibility",
					mVisibility,
					value,
					(aVal) => { this.mVisibility = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// The selectability mode of the link or item in preview
		/// </summary>
		[ApiExposedProperty()]
		public Elravo.ModelFramework.CSelectability.SelectabilityModes Selectability
		{
			get
			{
				return this.mSelectability;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"Selectability",
					mSelectability,
					value,
					(aVal) => { this.mSelectability = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		[ApiExposedProperty("SpotStyleType", true)]
		public SpotStyleKinds SpotStyleKind
		{
			get
			{
				return this.mSpotStyleKind;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"SpotStyleKind",
					mSpotStyleKind,
					value,
					(aVal) => { this.mSpotStyleKind = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		[ApiExposedProperty("SpotStyleSize", true)]
		public LocationMarkerSizes SpotStyleSize
		{
			get
			{
				return this.mSpotStyleSize;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"SpotStyleSize",
					mSpotStyleSize,
					value,
					(aVal) => { this.mSpotStyleSize = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Spot fill color.
		/// </summary>
		[ApiExposedProperty(HasAlpha=true)]
		public Elravo.ModelFramework.Types.Color FillColor
		{
			get
			{
				// Has no field of its own: fill color reads and writes the inherited
				// BackgroundColor, so changing either property changes both.
				return this.BackgroundColor;
			}
			set
			{
				 // The assignment goes through the BackgroundColor setter, so whatever that setter
				 // does on change applies here as well.
				 this.BackgroundColor = value;
			}
		}
		
		/// <summary>
		/// Spot outline color.
		/// </summary>
		[ApiExposedProperty(HasAlpha=true)]
		public Elravo.ModelFramework.Types.Color OutlineColor
		{
			get
			{
				return this.mOutlineColor;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"OutlineColor",
					mOutlineColor,
					value,
					(aVal) => { this.mOutlineColor = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Spot outline size.
		/// </summary>
		[ApiExposedProperty()]
		public double OutlineSize
		{
			get
			{
				return this.mOutlineSize;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"OutlineSize",
					mOutlineSize,
					value,
					(aVal) => { this.mOutlineSize = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Defines whether the outline is a dashed line or a solid line.
		/// </summary>
		[ApiExposedProperty()]
		public OutlineStyle OutlineStyle
		{
			get
			{
				return this.mOutlineStyle;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"OutlineStyle",
					mOutlineStyle,
					value,
					(aVal) => { this.mOutlineStyle = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Defines whether the display name is shown.
		/// </summary>
		[ApiExposedProperty()]
		public bool ShowDisplayName
		{
			get
			{
				return this.mShowDisplayName;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"ShowDisplayName",
					mShowDisplayName,
					value,
					(aVal) => { this.mShowDisplayName = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Defines the text color of the display name.
		/// </summary>
		[ApiExposedProperty()]
		public Elravo.ModelFramework.Types.Color DisplayNameColor
		{
			get
			{
				return this.mDisplayNameColor;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"DisplayNameColor",
					mDisplayNameColor,
					value,
					(aVal) => { this.mDisplayNameColor = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Defines the text size of the display name.
		/// </summary>
		[ApiExposedProperty()]
		public int DisplayNameSize
		{
			get
			{
				return this.mDisplayNameSize;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"DisplayNameSize",
					mDisplayNameSize,
					value,
					(aVal) => { this.mDisplayNameSize = aVal; },
					CustodianPropertyFlag.None);
			}
		}
		
		/// <summary>
		/// Defines whether the display name has a drop-shadow.
		/// </summary>
		[ApiExposedProperty()]
		public bool DropShadow
		{
			get
			{
				return this.mDropShadow;
			}
			set
			{
				Custodians.Instance.SettingValue(this,
					"DropShadow",
					mDropShadow,
					value,
					(aVal) => { mDropShadow = aVal; },
					CustodianPropertyFlag.None);
			}
		}

		/// <summary>
		/// Disposes the preview image asset and the feature storage, then the model itself.
		/// </summary>
		public override void Dispose()
		{
			// The delegates clear the references through the property setters, not the fields, so
			// the custodian is told of the change to null.
			mPreviewImageAsset.WrappedDispose(delegate { this.PreviewImageAsset = null; });
			mFeatureStorage.WrappedDispose(delegate { this.FeatureStorage = null; });
			// The base model is disposed last, after both owned references have been released.
			base.Dispose();
		}
		#region InterfaceSchemas
		[TransientModelProperty]
		public override IClassSchema ClassSchema { get { return sClassSchema; } }
		/// <summary>
		/// Spot has its own static schema fields, separate from those in WorldsFolder, even for
		/// same-named overrides such as ClassSchema.
		/// </summary>
		private static IClassSchema sClassSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema FeatureStorageInterfaceSchema { get { return sFeatureStorageInterfaceSchema; } }
		private static IInterfaceSchema sFeatureStorageInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema DisplayNameInterfaceSchema { get { return sDisplayNameInterfaceSchema; } }
		private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
		
		[TransientModelProperty]
		public override IInterfaceSchema BackgroundColorInterfaceSchema { get { return sBackgroundColorInterfaceSchema; } }
		private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
		
		[TransientModelProperty]
		public override IInterfaceSchema DiagramItemInterfaceSchema { get { return sDiagramItemInterfaceSchema; } }
		private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema PreviewImageInterfaceSchema { get { return sPreviewImageInterfaceSchema; } }
		private static IInterfaceSchema sPreviewImageInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema PreviewImageViewBoxInterfaceSchema { get { return sPreviewImageViewBoxInterfaceSchema; } }
		private static IInterfaceSchema sPreviewImageViewBoxInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema SpotInterfaceSchema { get { return sSpotInterfaceSchema; } }
		private static IInterfaceSchema sSpotInterfaceSchema = null;
		
		[TransientModelProperty]
		public override IInterfaceSchema ShortIdInterfaceSchema { get { return sShortIdInterfaceSchema; } }
		private static IInterfaceSchema sShortIdInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema OptTechnicalNameInterfaceSchema { get { return sOptTechnicalNameInterfaceSchema; } }
		private static IInterfaceSchema sOptTechnicalNameInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema VisibilityInterfaceSchema { get { return sVisibilityInterfaceSchema; } }
		private static IInterfaceSchema sVisibilityInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema SpotStyleSettingsInterfaceSchema { get { return sSpotStyleSettingsInterfaceSchema; } }
		private static IInterfaceSchema sSpotStyleSettingsInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema ModelWithCustomizableDisplayNameInterfaceSchema { get { return sModelWithCustomizableDisplayNameInterfaceSchema; } }
		private static IInterfaceSchema sModelWithCustomizableDisplayNameInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema OutlineInterfaceSchema { get { return sOutlineInterfaceSchema; } }
		private static IInterfaceSchema sOutlineInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema ModelWithDropShadowInterfaceSchema { get { return sModelWithDropShadowInterfaceSchema; } }
		private static IInterfaceSchema sModelWithDropShadowInterfaceSchema = null;
		
		[TransientModelProperty]
		public IInterfaceSchema SelectabilityInterfaceSchema { get { return sSelectabilityInterfaceSchema; } }
		private static IInterfaceSchema sSelectabilityInterfaceSchema = null;
		#endregion InterfaceSchemas
		
		#region Properties Typeinfo
		/// <summary> Cached TypeInfo for fast access at StaticTypeInfo and TypeInfo properties. </summary>
		private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Spot));
		
		[TransientModelProperty]
		public override TypeInfo TypeInfo { get { return sTypeInfo; } }
		
		[TransientModelProperty]
		public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }
		#endregion Properties Typeinfo

	}
	#endregion Spot
	
}

namespace ZenreLio.Worlds.Tools
{
	//==============================
	// LocationCustodian
	//==============================
	#region LocationCustodian
	[Custodian(typeof(Location))]
	public class LocationCustodian : CustodianBase, ICustodianSetValue, ICustodianActivateModel
	{
		public LocationCustodian()
		{
			// Lists ModelAdapter as the only working mode of this custodian.
			WorkingModes = new List<CustodianModes>(new CustodianModes[] { CustodianModes.ModelAdapter });
			
			// These four states are given as the custodian's skipped states, so the framework can
			// tell when its hooks should not run, for example during an import.
			SkippedStates = new List<CustodianStates>(new CustodianStates[] { CustodianStates.Import, CustodianStates.PostLoad, CustodianStates.Startup, CustodianStates.Runtime });
		}
		
		/// <summary>
		/// RULES:
		/// - Do not call aTargetObject.Property = value in this method.
		/// - Do not call aTargetObject.Method.
		/// - Do not branch depending on internal state of aTargetObject.
		/// - Do your checks and logics with (aOldValue, aNewValue) if possible.
		/// <param name="aTargetObject">Target object this method is applied to</param>
		/// <param name="aPropertyName">Name of the property being changed</param>
		/// <param name="aParentPropertyName">Name of the parent property</param>
		/// <param name="aOldValue">The property's old value</param>
		/// <param name="aNewValue">The value to be applied to the property</param>
		/// <param name="aFlags">From where is this custodian called (API, interactive, ....) </param>
		/// </summary>
		public void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags)
		{
		}
		
		public void ActivateModel(object aTargetObject)
		{
			// Any object other than a Location, including null, is ignored without error.
			Location vNewLocation = aTargetObject as Location;
			if (vNewLocation == null)
			{
				return;
			}
			
			// Only the first settings model found is used; if there are several, the rest have no
			// effect.
			var vSettings = ModelRepository.Instance.GetModels<ProjectSettingsLocation>().FirstOrDefault();
			// With no project settings, the Location keeps its own defaults and nothing below is
			// applied.
			if (vSettings == null)
			{
				return;
			}

			// The project defaults are copied once, at activation; a later change to the settings
			// does not reach a Location through this method.
			vNewLocation.ShowDisplayNameForImage = vSettings.ShowDisplayNameForImage;
			vNewLocation.ShowDisplayNameForLink = vSettings.ShowDisplayNameForLink;
			vNewLocation.ShowDisplayNameForSpot = vSettings.ShowDisplayNameForSpot;
			vNewLocation.ShowDisplayNameForZone = vSettings.ShowDisplayNameForZone;
			vNewLocation.ShowDisplayNameForPath = vSettings.ShowDisplayNameForPath;

			// Marker styles are not copied from the settings: spot and link size and kind are
			// always set to Inherited.
			vNewLocation.SpotStyleSize = LocationMarkerSizes.Inherited;
			vNewLocation.SpotStyleKind = SpotStyleKinds.Inherited;
			vNewLocation.LinkStyleSize = LocationMarkerSizes.Inherited;
			vNewLocation.LinkStyleKind = LinkStyleKinds.Inherited;

			// Name sizes are copied for the same five item kinds as the visibility flags above.
			vNewLocation.DisplayNameSizeForImage = vSettings.DisplayNameSizeForImage;
			vNewLocation.DisplayNameSizeForLink = vSettings.DisplayNameSizeForLink;
			vNewLocation.DisplayNameSizeForSpot = vSettings.DisplayNameSizeForSpot;
			vNewLocation.DisplayNameSizeForZone = vSettings.DisplayNameSizeForZone;
			vNewLocation.DisplayNameSizeForPath = vSettings.DisplayNameSizeForPath;

			// Name colors are copied for the same five item kinds.
			vNewLocation.DisplayNameColorForImage = vSettings.DisplayNameColorForImage;
			vNewLocation.DisplayNameColorForLink = vSettings.DisplayNameColorForLink;
			vNewLocation.DisplayNameColorForSpot = vSettings.DisplayNameColorForSpot;
			vNewLocation.DisplayNameColorForZone = vSettings.DisplayNameColorForZone;
			vNewLocation.DisplayNameColorForPath = vSettings.DisplayNameColorForPath;

			vNewLocation.DropShadowForImage = vSettings.DropShadowForImage;
			vNewLocation.DropShadowForLink = vSettings.DropShadowForLink;
			vNewLocation.DropShadowForSpot = vSettings.DropShadowForSpot;
			vNewLocation.DropShadowForZone = vSettings.DropShadowForZone;
			vNewLocation.DropShadowForPath = vSettings.DropShadowForPath;
			// Drop shadow is the only group that also covers Text, so it copies six values where
			// the other groups copy five.
			vNewLocation.DropShadowForText = vSettings.DropShadowForText;
		}
		
	}
	#endregion LocationCustodian
	
}

namespace ZenreLio.Worlds
{
	#region CWorldPoint
	/// <summary>
	/// Pairs each world-point property with a number and a name, so callers can look up schema
	/// entries and refer to property names without repeating strings.
	/// </summary>
	public class CWorldPoint
	{
		public enum Properties
		{
			/// <summary>
			/// Numbering starts at 1, and GetProperty uses these numbers directly as indices into
			/// the schema's Properties.
			/// </summary>
			X=1, 
			Y=2, 
		}
		
		public const string XProperty = "X";
		
		public const string YProperty = "Y";
		
		/// <summary>
		/// Returns the schema entry for one world-point property of the given model, or null when
		/// the model is null or does not implement ICWorldPoint.
		/// </summary>
		public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
		{
			// The enum value is cast to int and used as the index; for example, Properties.Y reads
			// Properties[2] of the model's WorldPointInterfaceSchema.
			return (aModel as ICWorldPoint)?.WorldPointInterfaceSchema.Properties[(int)aProperty];
		}
	}
	#endregion CWorldPoint
	
	// End-of-File
}
