/*
 * Models a zone on a world diagram: a shape defined by a list of vertices, with a pivot, an affine
 * transform, outline, fill and display-name styling, an optional preview image and feature
 * storage. Nearly every property setter passes its name, the current value, the new value and an
 * assignment lambda to Custodians.Instance.SettingValue, so a field changes only when that call
 * runs the lambda. FillColor and the read-only schema and type-info properties are the exceptions.
 * The constructor sets up the vertex list and derives the outline colour from the background
 * colour. Dispose releases the vertices, the preview image and the feature storage before the base
 * class cleans up.
 */
using System;
using System.ComponentModel;
using System.Windows;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Utils;
using ZenreLio.Assets;
using ZenreLio.Assets.Tools;
using ZenreLio.General.ModelCustomization;
using ZenreLio.Tools;
using Elravo.Tools.StaticUtils;
using ZalreZo.Data;
using Elravo.Wpf.Framework.Commands;

namespace ZenreLio.Worlds
{
	[Version(6)]
	[HasOptTechnicalName("Zon")]
	[ClassId((ushort) 87)]
	public sealed class Zone : DiagramItem, IZone, ICShape, IModelWithPreviewImage, IModelWithPreviewImageViewBox, ICPreviewImageViewBox, ICPreviewImage, IModelWithFeatureStorage, ICFeatureStorage, IModelWithDisplayName, ICDisplayName, IModelWithOptTechnicalName, ICOptTechnicalName, IWorldsItem, IModelWithBackgroundColor, ICBackgroundColor, IModelWithShortId, ICShortId, IModelWithLocalizedStrings, ICLocalizedStrings, ICDiagramItem, IModelWithVisibility, ICVisibility, IModelWithSelectability, ICSelectability, IModelWithTransform, ICTransform, IBackgroundColorAsFillColor, IModelWithOutline, ICOutline, ICModelWithCustomizableDisplayName, ICModelWithDropShadow
	{
		/// <summary>
		/// Schema objects are static, so all zones share them. Each one is returned unchanged by a
		/// get-only instance property further down.
		/// </summary>
		private static IClassSchema sClassSchema = null;
			
		private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
		private static IInterfaceSchema sFeatureStorageInterfaceSchema = null;
		private static IInterfaceSchema sPreviewImageInterfaceSchema = null;
		private static IInterfaceSchema sPreviewImageViewBoxInterfaceSchema = null;
		private static IInterfaceSchema sShapeInterfaceSchema = null;
		private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
		private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
		private static IInterfaceSchema sShortIdInterfaceSchema = null;
		private static IInterfaceSchema sOptTechnicalNameInterfaceSchema = null;
		private static IInterfaceSchema sVisibilityInterfaceSchema = null;
		private static IInterfaceSchema sTransformInterfaceSchema = null;
		private static IInterfaceSchema sOutlineInterfaceSchema = null;
		private static IInterfaceSchema sModelWithCustomizableDisplayNameInterfaceSchema = null;
		private static IInterfaceSchema sModelWithDropShadowInterfaceSchema = null;
		private static IInterfaceSchema sSelectabilityInterfaceSchema = null;

		/// <summary>
		/// Resolved once for the type. Both the instance TypeInfo property and the static
		/// StaticTypeInfo property return this same object.
		/// </summary>
		private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Zone));
		private Rect mPreviewImageViewBox = new Rect(0.0, 0.0, 0.0, 0.0);
		private ModelDependency mPreviewImageAsset = null;
		private PreviewImageViewBoxModes mPreviewImageViewBoxMode;
		/// <summary>
		/// Backs the ShapeType property even though the field name differs.
		/// </summary>
		private ShapeType mZoneType;
		private FeatureStorage mFeatureStorage = null;
		private CustodianObservableModelList<WorldPoint> mVertices;
		/// <summary>
		/// Pivot coordinates are stored as float while the PivotX and PivotY properties take and
		/// return double. Every write therefore loses precision: setting 0.1 stores 0.1f, which
		/// reads back as about 0.10000000149.
		/// </summary>
		private float mPivotX;
		private float mPivotY;
		/// <summary>
		/// Rotation, the two cross-axis terms and the transform pivot default to 0. Together with
		/// TransformXAxisX and TransformYAxisY defaulting to 1, a new zone starts with identity
		/// axes and no rotation.
		/// </summary>
		private double mTransformRotation;
		private double mTransformXAxisY;
		private double mTransformYAxisX;
		private double mTransformPivotX;
		private double mTransformPivotY;
		private OutlineStyle mOutlineStyle;

		public Zone()
		{
			// The list is created with this zone as its owner and the property name "Vertices", so
			// changes to its items can be attributed to this property.
			mVertices = new CustodianObservableModelList<WorldPoint>(this, "Vertices");
			// The order matters here. The outline colour is copied from the background colour
			// first, and only then is the background alpha lowered to 0.4. The outline keeps the
			// original opacity while the fill becomes translucent. Both assignments bypass
			// SettingValue and run inside OrderManager.Instance.DoOccluded.
			OrderManager.Instance.DoOccluded(() =>
				                                        {
					                                        mOutlineColor = new Color(BackgroundColor);
					                                        BackgroundColor.Alpha = 0.4f;
				                                        });
		}

		public override void Dispose()
		{
			// Vertices are cleared and disposed first, while the zone itself is still intact.
			mVertices.ClearAndDispose();

			// Each owned dependency is disposed through WrappedDispose, with a callback that
			// clears the property. The reset to null goes through the normal setter rather than
			// writing the field directly.
			WrappedDisposeMethods.WrappedDispose(mPreviewImageAsset, () => PreviewImageAsset = null);
			WrappedDisposeMethods.WrappedDispose(mFeatureStorage, () => FeatureStorage = null);

			// Base cleanup runs last, after every member owned by this class has been released.
			base.Dispose();
		}

		[TransientModelProperty]
		public sealed override IClassSchema ClassSchema
		{
			get { return sClassSchema; }		
		}
				
		[TransientModelProperty]
		public IInterfaceSchema DisplayNameInterfaceSchema
		{
			get { return sDisplayNameInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema FeatureStorageInterfaceSchema
		{
			get { return sFeatureStorageInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema PreviewImageInterfaceSchema
		{
			get { return sPreviewImageInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema PreviewImageViewBoxInterfaceSchema
		{
			get { return sPreviewImageViewBoxInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema ShapeInterfaceSchema
		{
			get { return sShapeInterfaceSchema; }
		}
		[TransientModelProperty]
		public override IInterfaceSchema BackgroundColorInterfaceSchema
		{
			get { return sBackgroundColorInterfaceSchema; }
		}
		[TransientModelProperty]
		public override IInterfaceSchema DiagramItemInterfaceSchema
		{
			get { return sDiagramItemInterfaceSchema; }
		}
		[TransientModelProperty]
		public override IInterfaceSchema ShortIdInterfaceSchema
		{
			get { return sShortIdInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema OptTechnicalNameInterfaceSchema
		{
			get { return sOptTechnicalNameInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema VisibilityInterfaceSchema
		{
			get { return sVisibilityInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema TransformInterfaceSchema
		{
			get { return sTransformInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema OutlineInterfaceSchema
		{
			get { return sOutlineInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema ModelWithCustomizableDisplayNameInterfaceSchema
		{
			get { return sModelWithCustomizableDisplayNameInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema ModelWithDropShadowInterfaceSchema
		{
			get { return sModelWithDropShadowInterfaceSchema; }
		}
		[TransientModelProperty]
		public IInterfaceSchema SelectabilityInterfaceSchema
		{
			get { return sSelectabilityInterfaceSchema; }
		}

		[TransientModelProperty]
		public override Elravo.Tools.StaticUtils.TypeInfo TypeInfo
		{
			get { return sTypeInfo; }
		}

		[TransientModelProperty]
		public static Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
		{
			get { return sTypeInfo; }
		}

		#region Properties

		#region ShapeType

		/// <summary>
		/// The property is exposed to the API as read-only, but the C# setter stays public and
		/// still routes through SettingValue.
		/// </summary>
		[ApiExposedProperty(ReadOnly = true)]
		public ShapeType ShapeType
		{
			get { return mZoneType; }
			set
			{
				Custodians.Instance.SettingValue(this, "ShapeType", mZoneType, value, aVal => mZoneType = aVal);
			}
					
		}

		#endregion
    
		#region FeatureStorage

		public FeatureStorage FeatureStorage
		{
			get { return mFeatureStorage; }
			set
			{
				// This is the only setter here that passes CustodianPropertyFlag.ATTACHED, which
				// marks the feature storage differently from plain value properties.
				Custodians.Instance.SettingValue(this, "FeatureStorage", mFeatureStorage, value, aVal => mFeatureStorage = aVal, CustodianPropertyFlag.ATTACHED);	
			}
		}
        
		#endregion

		#region PreviewImageViewBox

		public Rect PreviewImageViewBox
		{
			get { return mPreviewImageViewBox; }
			set
			{
				Custodians.Instance.SettingValue(this, "PreviewImageViewBox", mPreviewImageViewBox, value, aVal => mPreviewImageViewBox = aVal);
			}
		}

		#endregion

		#region PreviewImageViewBoxMode

		public PreviewImageViewBoxModes PreviewImageViewBoxMode
		{
			get { return mPreviewImageViewBoxMode; }
			set
			{
				Custodians.Instance.SettingValue(this, "PreviewImageViewBoxMode", mPreviewImageViewBoxMode, value, aVal => mPreviewImageViewBoxMode = aVal);
			}
		}

		#endregion

		#region PreviewImageAsset

		/// <summary>
		/// The dependency is limited to Asset targets whose MIME type falls in the image file
		/// category. It also has its own attached custodian type.
		/// </summary>
		[AttachedCustodian(typeof(AttachedPreviewImageContainerCustodian))]
		[ModelDependencyTypeConstraint(typeof(Asset))]
		[ModelDependencyAssetMimeTypeConstraint(FileCategory.Names.Image)]
		[ApiExposedProperty]		
		public ModelDependency PreviewImageAsset
		{
			get { return mPreviewImageAsset; }
			set
			{
				Custodians.Instance.SettingValue(this, "PreviewImageAsset", mPreviewImageAsset, value, aVal => mPreviewImageAsset = aVal);	
			}
		}

		#endregion

		#region DisplayName

		[LocalizedStringModelProperty]
		public override string DisplayName
		{
			// There is no backing field. The text is stored and looked up through
			// LocalizationHelper under this zone and the key "DisplayName". The setter gets the
			// old value by calling this getter.
			get { return LocalizationHelper.Instance.GetText(this, "DisplayName"); }
			set { Custodians.Instance.SettingValue(this, "DisplayName", DisplayName, value, aVal => LocalizationHelper.Instance.SetText(this, "DisplayName", aVal)); }
		}

		#endregion

		#region Vertices

		[ObservableListConverter]
		public CustodianObservableModelList<WorldPoint> Vertices
		{
			get { return mVertices; }
			set
			{
				// This replaces the whole list object, not its contents. The constructor-created
				// list is simply dropped from this field.
				Custodians.Instance.SettingValue(this, "Vertices", mVertices, value, aVal => mVertices = aVal);
			}
		}

		#endregion

		#region PivotX

		/// <summary>
		/// The pivot is exposed to the API under the name DisplayNamePosX, so it serves as the
		/// display-name position.
		/// </summary>
		[ApiExposedProperty("DisplayNamePosX", true)]
		public double PivotX
		{
			get { return mPivotX; }
			// The old value is widened to double for the comparison. The new value is narrowed
			// back to float when stored.
			set { Custodians.Instance.SettingValue(this, "PivotX", (double)mPivotX, value, (aVal) => mPivotX = (float)aVal); }
		}
        
		#endregion

		#region PivotY

		/// <summary>
		/// Exposed to the API as DisplayNamePosY, matching PivotX.
		/// </summary>
		[ApiExposedProperty("DisplayNamePosY", true)]
		public double PivotY
		{
			get { return mPivotY; }
			set { Custodians.Instance.SettingValue(this, "PivotY", (double)mPivotY, value, (aVal) => mPivotY = (float)aVal); }
		}
        
		#endregion

		#region AutoPivot

		/// <summary>
		/// Defaults to true, meaning the display-name position is automatic until it is turned off.
		/// </summary>
		private bool mAutoPivot = true;

		[ApiExposedProperty("AutoDisplayNamePosition",true)]
		public bool AutoPivot
		{
			get { return mAutoPivot; }
			set { Custodians.Instance.SettingValue(this, "AutoPivot", mAutoPivot, value, (aVal) => mAutoPivot = aVal); }
		}        

		#endregion

		#region OptTechnicalName

		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		private string mOptTechnicalName = string.Empty;

		public string OptTechnicalName
		{
			get { return mOptTechnicalName; }
			set
			{
				Custodians.Instance.SettingValue(this, "OptTechnicalName", mOptTechnicalName, value, aVal => mOptTechnicalName = aVal);
			}
		}

		#endregion

		#region Visibility

		/// <summary>
		/// A new zone starts visible.
		/// </summary>
		private CVisibility.VisibilityModes mVisibility = CVisibility.VisibilityModes.VISIBLE;

		[ApiExposedProperty]
		public CVisibility.VisibilityModes Visibility
		{
			get
			{
				return mVisibility;
			}
			set
			{
				Custodians.Instance.SettingValue(this, "Visibility", mVisibility, value,
					aVal => mVisibility = aVal);
			}
		}

		#endregion

		#region Selectability

		/// <summary>
		/// A new zone starts selectable.
		/// </summary>
		private CSelectability.SelectabilityModes mSelectability = CSelectability.SelectabilityModes.SELECTABLE_VISIBLE;

		[ApiExposedProperty]
		public CSelectability.SelectabilityModes Selectability
		{
			get
			{
				return mSelectability;
			}
			set
			{
				Custodians.Instance.SettingValue(this, "Selectability", mSelectability, value,
					aVal => mSelectability = aVal);
			}
		}

		#endregion

		#region TransformRotation

		[ApiExposedProperty]
		public double TransformRotation
		{
			get { return mTransformRotation; }
			set
			{
				// The angle is reduced modulo 360 only inside the assignment lambda. SettingValue
				// still receives the unreduced value. C# % keeps the sign of the dividend: 370 is
				// stored as 10, 720 as 0, and -30 stays -30.
				Custodians.Instance.SettingValue(this, "TransformRotation", mTransformRotation, value, aVal => mTransformRotation = aVal % 360.0);
			}
		}

		#endregion

		#region TransformXAxisX

		/// <summary>
		/// Defaults to 1, so the X axis starts as the unit vector (1, 0).
		/// </summary>
		private double mTransformXAxisX = 1.0;

		[ApiExposedProperty]
		public double TransformXAxisX
		{
			get { return mTransformXAxisX; }
			set
			{
				Custodians.Instance.SettingValue(this, "TransformXAxisX", mTransformXAxisX, value, aVal => mTransformXAxisX = aVal);
			}
		}

		#endregion

		#region TransformXAxisY

		[ApiExposedProperty]
		public double TransformXAxisY
		{
			get { return mTransformXAxisY; }
			set
			{
				Custodians.Instance.SettingValue(this, "TransformXAxisY", mTransformXAxisY, value, aVal => mTransformXAxisY = aVal);
			}
		}

		#endregion

		#region TransformYAxisX

		[ApiExposedProperty]
		public double TransformYAxisX
		{
			get { return mTransformYAxisX; }
			set
			{
				Custodians.Instance.SettingValue(this, "TransformYAxisX", mTransformYAxisX, value, aVal => mTransformYAxisX = aVal);
			}
		}

		#endregion

		#region TransformYAxisY

		/// <summary>
		/// Defaults to 1, so the Y axis starts as the unit vector (0, 1).
		/// </summary>
		private double mTransformYAxisY = 1.0;

		[ApiExposedProperty]
		public double TransformYAxisY
		{
			get { return mTransformYAxisY; }
			set
			{
				Custodians.Instance.SettingValue(this, "TransformYAxisY", mTransformYAxisY, value, aVal => mTransformYAxisY = aVal);
			}
		}

		#endregion

		#region TransformPivotX

		[ApiExposedProperty]
		public double TransformPivotX
		{
			get { return mTransformPivotX; }
			set
			{
				Custodians.Instance.SettingValue(this, "TransformPivotX", mTransformPivotX, value, aVal => mTransformPivotX = aVal);
			}
		}

		#endregion

		#region TransformPivotY

		[ApiExposedProperty]
		public double TransformPivotY
		{
			get { return mTransformPivotY; }
			set
			{
				Custodians.Instance.SettingValue(this, "TransformPivotY", mTransformPivotY, value, aVal => mTransformPivotY = aVal);
			}
		}

		#endregion

		#region OutlineColor

		/// <summary>
		/// This default is overwritten in the constructor by a copy of the background colour.
		/// </summary>
		private Color mOutlineColor = new Color();

		[ApiExposedProperty(HasAlpha=true)]
		public Color OutlineColor
		{
			get { return mOutlineColor; }
			set
			{
				Custodians.Instance.SettingValue(this, "OutlineColor", mOutlineColor, value, aVal => mOutlineColor = aVal);
			}
		}

		#endregion

		#region OutlineSize

		/// <summary>
		/// Outlines start one unit wide.
		/// </summary>
		private double mOutlineSize = 1.0;

		[ApiExposedProperty]
		public double OutlineSize
		{
			get { return mOutlineSize; }
			set
			{
				Custodians.Instance.SettingValue(this, "OutlineSize", mOutlineSize, value, aVal => mOutlineSize = aVal);
			}
		}

		#endregion

		#region OutlineStyle

		[ApiExposedProperty]
		public OutlineStyle OutlineStyle
		{
			get { return mOutlineStyle; }
			set
			{
				Custodians.Instance.SettingValue(this, "OutlineStyle", mOutlineStyle, value, aVal => mOutlineStyle = aVal);
			}
		}

		#endregion

		#region BackgroundColorAsFillColor

		/// <summary>
		/// FillColor has no field of its own. It reads and writes the inherited BackgroundColor, so
		/// the two always hold the same value.
		/// </summary>
		[ApiExposedProperty(HasAlpha = true)]
		public Color FillColor
		{
			get { return BackgroundColor; }
			// The change is delegated to the BackgroundColor setter instead of calling
			// SettingValue here.
			set { BackgroundColor = value; }
		}

		#endregion

		#region ShowDisplayName

		private bool mShowDisplayName = true;

		[ApiExposedProperty]
		public bool ShowDisplayName
		{
			get { return mShowDisplayName; }
			set
			{
				Custodians.Instance.SettingValue(this, "ShowDisplayName", mShowDisplayName, value, aVal => mShowDisplayName = aVal);
			}
		}

		#endregion

		#region DisplayNameColor

		/// <summary>
		/// The display name is drawn in white by default.
		/// </summary>
		private Color mDisplayNameColor = new Color(System.Windows.Media.Colors.White);

		[ApiExposedProperty]
		public Color DisplayNameColor
		{
			get { return mDisplayNameColor; }
			set
			{
				Custodians.Instance.SettingValue(this, "DisplayNameColor", mDisplayNameColor, value, aVal => mDisplayNameColor = aVal);
			}
		}

		#endregion

		#region DisplayNameSize

		/// <summary>
		/// The display name starts at size 11.
		/// </summary>
		private int mDisplayNameSize = 11;

		[ApiExposedProperty]
		public int DisplayNameSize
		{
			get { return mDisplayNameSize; }
			set
			{
				Custodians.Instance.SettingValue(this, "DisplayNameSize", mDisplayNameSize, value, aVal => mDisplayNameSize = aVal);
			}
		}

		#endregion
    
		#region DropShadow

		/// <summary>
		/// A new zone has its drop shadow switched on.
		/// </summary>
		private bool mDropShadow = true;

		[ApiExposedProperty]
		public bool DropShadow
		{
			get { return mDropShadow; }
			set
			{
				Custodians.Instance.SettingValue(this, "DropShadow", mDropShadow, value, aVal => mDropShadow = aVal);
			}
		}

		#endregion
            
		#endregion
	}
}
