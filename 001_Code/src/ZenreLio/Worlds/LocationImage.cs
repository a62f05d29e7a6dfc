/*
 * Holds the data for an image item on a world diagram: the image and preview assets, a vertex list
 * and anchor list, a 2D transform, outline and fill styling, and display-name settings. Most
 * setters pass the property name, the current value, the new value and a storing delegate to
 * Custodians.Instance.SettingValue, so a backing field changes only inside that call. The lists
 * and asset dependencies are released in Dispose, before the base class is disposed. Schema and
 * type-info getters return static objects shared by every instance.
 */
namespace ZenreLio.Worlds
{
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
    using ZenreLio.Worlds.Tools;
    using Elravo.Tools.StaticUtils;
    using ZalreZo.Data;
    using Elravo.Wpf.Framework.Commands;
    using Elravo.Wpf.Framework.Core;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using Color = Elravo.ModelFramework.Types.Color;
    
    /// <summary>
    ///     LocationImage
    /// </summary>
    [ClassId((ushort)169)]
    [VersionAttribute(1)]
    [HasOptTechnicalName("LIm")]
    public sealed class LocationImage : DiagramItem, ILocationImage
    {
        /// <summary>
        /// Class and interface schemas are static, so every LocationImage reports the same schema
        /// objects through the getters further down; nothing in this class assigns them after the
        /// null initializers.
        /// </summary>
        private static IClassSchema sClassSchema = null;
        private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
        private static IInterfaceSchema sFeatureStorageInterfaceSchema = null;
        private static IInterfaceSchema sPreviewImageInterfaceSchema = null;
        private static IInterfaceSchema sPreviewImageViewBoxInterfaceSchema = null;
        private static IInterfaceSchema sModelWithAnchorsInterfaceSchema = null;
        private static IInterfaceSchema sShapeInterfaceSchema = null;
        private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
        private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
        private static IInterfaceSchema sShortIdInterfaceSchema = null;
        private static IInterfaceSchema sOptTechnicalNameInterfaceSchema = null;
        private static IInterfaceSchema sVisibilityInterfaceSchema = null;
        private static IInterfaceSchema sTransformInterfaceSchema = null;
        private static IInterfaceSchema sOutlineInterfaceSchema = null;
        private static IInterfaceSchema sSelectabilityInterfaceSchema = null;
        private static IInterfaceSchema sModelWithDropShadowInterfaceSchema = null;
        private static IInterfaceSchema sLocationImageInterfaceSchema = null;
        private static IInterfaceSchema sModelWithCustomizableDisplayNameInterfaceSchema = null;
        /// <summary>
        /// Resolved once, when the type is first initialized; both TypeInfo and StaticTypeInfo
        /// return this same object.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(LocationImage));
        private ModelDependency mPreviewImageAsset;
        private PreviewImageViewBoxModes mPreviewImageViewBoxMode;
        private FeatureStorage mFeatureStorage;
        /// <summary>
        /// Created in the constructor with this object as owner and the property name as a string,
        /// so list changes are tied to the matching property.
        /// </summary>
        private CustodianObservableModelList<WorldPoint> mVertices;
        private CustodianObservableModelList<LocationItemAnchor> mAnchors;
        /// <summary>
        /// Pivot coordinates are stored as float even though the PivotX and PivotY properties
        /// expose double; the conversion happens in those properties.
        /// </summary>
        private float mPivotX;
        private float mPivotY;
        /// <summary>
        /// The auto pivot and drop shadow flags start enabled, unlike the other bool fields, which
        /// default to false.
        /// </summary>
        private bool mAutoPivot = true;
        private bool mDropShadow = true;
        /// <summary>
        /// Together with the XAxisX and YAxisY fields below, these defaults give an X axis of
        /// (1,0), a Y axis of (0,1), no rotation and a pivot at (0,0).
        /// </summary>
        private double mTransformRotation;
        private double mTransformXAxisY;
        private double mTransformYAxisX;
        private double mTransformPivotX;
        private double mTransformPivotY;
        private Color mOutlineColor;
        private double mOutlineSize;
        private OutlineStyle mOutlineStyle;
        private bool mShowDisplayName;
        /// <summary>
        /// Display-name text defaults to white at size 11 until these are set.
        /// </summary>
        private Color mDisplayNameColor = new Color(Colors.White);
        private int mDisplayNameSize = 11;
        /// <summary>
        /// The default clip rectangle spans 0 to 1 on both axes, while the preview view box starts
        /// with zero width and height.
        /// </summary>
        private Rect mClipRect = new Rect(0.0, 0.0, 1.0, 1.0);
        private double mImageOpacity = 1.0;
        private ModelDependency mImageAsset;
        /// <summary>
        /// Cached image dimensions start at -1 and stay there until CachedImageWidth or
        /// CachedImageHeight is set.
        /// </summary>
        private int mCachedImageWidth = -1;
        private int mCachedImageHeight = -1;
        private Rect mPreviewImageViewBox = new Rect(0.0, 0.0, 0.0, 0.0);
        /// <summary>
        /// Cleared by InvalidateDisplayNameCache.
        /// </summary>
        private string mDisplayNameCache = null;
        /// <summary>
        /// The only assignment to this field is this initializer; the ShapeType property reads it.
        /// </summary>
        private ShapeType mZoneType = ShapeType.Rectangle;
        private string mOptTechnicalName = string.Empty;
        /// <summary>
        /// Visibility defaults to Preview and selectability to Default.
        /// </summary>
        private Elravo.ModelFramework.CVisibility.VisibilityModes mVisibility = Elravo.ModelFramework.CVisibility.VisibilityModes.Preview;
        private Elravo.ModelFramework.CSelectability.SelectabilityModes mSelectability = Elravo.ModelFramework.CSelectability.SelectabilityModes.Default;
        private double mTransformXAxisX = 1.0;
        private double mTransformYAxisY = 1.0;

        /// <summary>
        /// Builds the two owned lists first, then applies the default fill and outline colors
        /// through the property setters rather than the fields, so those writes take the custodian
        /// path.
        /// </summary>
        public LocationImage()
        {
            this.mVertices = new CustodianObservableModelList<WorldPoint>(this, "Vertices");
            this.mAnchors = new CustodianObservableModelList<LocationItemAnchor>(this, "Anchors");
            // Both default colour assignments run inside the delegate handed to
            // OrderManager.Instance.DoOccluded, not directly in the constructor.
            OrderManager.Instance.DoOccluded(delegate () {
                this.BackgroundColor = new Color(0xc8e2e7);
                this.OutlineColor = new Color(uint.MaxValue);
            });
        }

        /// <summary>
        /// The setter has an empty body, so any assigned value is discarded and the getter keeps
        /// returning mZoneType; this matches the ReadOnly flag on the API attribute.
        /// </summary>
        [ApiExposedProperty(ReadOnly=true)]
        public ShapeType ShapeType
        {
            get { return this.mZoneType; }
            set
            {
            }
        }

        /// <summary>
        /// Clears and disposes both lists, then releases each asset dependency and the feature
        /// storage by running the matching setter with null inside WrappedDispose. base.Dispose is
        /// called last, after all of this object's own members have been released.
        /// </summary>
        public override void Dispose()
        {
            this.mVertices.ClearAndDispose();
            this.mAnchors.ClearAndDispose();
            // Setting the property to null, not the field, sends the reset through the custodian
            // like any other change.
            WrappedDisposeMethods.WrappedDispose(this.mPreviewImageAsset, delegate {
                this.PreviewImageAsset = null;
            });
            WrappedDisposeMethods.WrappedDispose(this.mFeatureStorage, delegate {
                this.FeatureStorage = null;
            });
            WrappedDisposeMethods.WrappedDispose(this.mImageAsset, delegate {
                this.ImageAsset = null;
            });
            base.Dispose();
        }

        /// <summary>
        /// Shares the custodian setter pattern, but this is the only property in the class that
        /// passes CustodianPropertyFlag.FireModelPropertyChangedOnUTP.
        /// </summary>
        public FeatureStorage FeatureStorage
        {
            get
            {
                return this.mFeatureStorage;
            }
            set
            {
                Custodians.Instance.SettingValue<FeatureStorage>(this, "FeatureStorage", this.mFeatureStorage, value, aVal => mFeatureStorage = aVal, CustodianPropertyFlag.FireModelPropertyChangedOnUTP);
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
                Custodians.Instance.SettingValue<Rect>(this, "PreviewImageViewBox", this.mPreviewImageViewBox, value, aVal => mPreviewImageViewBox = aVal);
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
                Custodians.Instance.SettingValue<PreviewImageViewBoxModes>(this, "PreviewImageViewBoxMode", this.mPreviewImageViewBoxMode, value, aVal => mPreviewImageViewBoxMode = aVal);
            }
        }

        /// <summary>
        /// Limited by its attributes to image assets and paired with an attached preview-image
        /// custodian. ImageAsset has the same constraints but a different attached custodian.
        /// </summary>
        [ApiExposedProperty]
        [AttachedCustodian(typeof(AttachedPreviewImageContainerCustodian))]
        [ModelDependencyTypeConstraint(new System.Type[] { typeof(Asset) })]
        [ModelDependencyAssetMimeTypeConstraint(FileCategory.Names.Image)]
        public ModelDependency PreviewImageAsset
        {
            get
            {
                return this.mPreviewImageAsset;
            }
            set
            {
                Custodians.Instance.SettingValue<ModelDependency>(this, "PreviewImageAsset", this.mPreviewImageAsset, value, aVal => mPreviewImageAsset = aVal);
            }
        }

        /// <summary>
        /// Has no backing field: both accessors go through LocalizationHelper under the key
        /// "DisplayName", keyed to this object.
        /// </summary>
        [LocalizedStringModelProperty]
        public override string DisplayName
        {
            get
            {
                return LocalizationHelper.Instance.GetText(this, "DisplayName");
            }
            set
            {
                // The old value handed to the custodian is read from the current localized text,
                // and the storing delegate writes through SetText instead of assigning a field.
                Custodians.Instance.SettingValue<string>(this, "DisplayName", this.DisplayName, value, delegate (string aVal) {
                    LocalizationHelper.Instance.SetText(this, "DisplayName", aVal);
                });
            }
        }

        /// <summary>
        /// The setter replaces the whole list instance through the custodian. Item-level changes go
        /// through the list itself, which was created with this object as owner.
        /// </summary>
        [ObservableListConverter]
        public CustodianObservableModelList<WorldPoint> Vertices
        {
            get
            {
                return this.mVertices;
            }
            set
            {
                Custodians.Instance.SettingValue<CustodianObservableModelList<WorldPoint>>(this, "Vertices", this.mVertices, value, aVal => mVertices = aVal);
            }
        }

        /// <summary>
        /// Exposed to the API as read-only, though the property still has a custodian-backed
        /// setter.
        /// </summary>
        [ObservableListConverter]
        [ApiExposedProperty(ReadOnly=true)]
        public CustodianObservableModelList<LocationItemAnchor> Anchors
        {
            get
            {
                return this.mAnchors;
            }
            set
            {
                Custodians.Instance.SettingValue<CustodianObservableModelList<LocationItemAnchor>>(this, "Anchors", this.mAnchors, value, aVal => mAnchors = aVal);
            }
        }

        /// <summary>
        /// Exposed to the API under the name DisplayNamePosX. Values are narrowed to float when
        /// stored, so a value may read back slightly changed: setting 0.1 stores the float closest
        /// to 0.1, which reads back as about 0.10000000149.
        /// </summary>
        [ApiExposedProperty("DisplayNamePosX", true)]
        public double PivotX
        {
            get
            {
                return (double) this.mPivotX;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "PivotX", (double) this.mPivotX, value, delegate (double aVal) {
                    // The narrowing to float happens here, inside the delegate, so the custodian
                    // sees the full double value while the field keeps the rounded one.
                    this.mPivotX = (float) aVal;
                });
            }
        }

        /// <summary>
        /// Exposed as DisplayNamePosY; storage narrows to float in the same way as PivotX.
        /// </summary>
        [ApiExposedProperty("DisplayNamePosY", true)]
        public double PivotY
        {
            get
            {
                return (double) this.mPivotY;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "PivotY", (double) this.mPivotY, value, delegate (double aVal) {
                    this.mPivotY = (float) aVal;
                });
            }
        }

        /// <summary>
        /// Exposed to the API as AutoDisplayNamePosition, while the custodian uses the name
        /// AutoPivot.
        /// </summary>
        [ApiExposedProperty("AutoDisplayNamePosition", true)]
        public bool AutoPivot
        {
            get
            {
                return this.mAutoPivot;
            }
            set
            {
                Custodians.Instance.SettingValue<bool>(this, "AutoPivot", this.mAutoPivot, value, delegate (bool aVal) {
                    this.mAutoPivot = aVal;
                });
            }
        }

        public string OptTechnicalName
        {
            get
            {
                return this.mOptTechnicalName;
            }
            set
            {
                Custodians.Instance.SettingValue<string>(this, "OptTechnicalName", this.mOptTechnicalName, value, aVal => mOptTechnicalName = aVal);
            }
        }

        [ApiExposedProperty]
        public Elravo.ModelFramework.CVisibility.VisibilityModes Visibility
        {
            get
            {
                return this.mVisibility;
            }
            set
            {
                Custodians.Instance.SettingValue<Elravo.ModelFramework.CVisibility.VisibilityModes>(this, "Visibility", this.mVisibility, value, aVal => mVisibility = aVal);
            }
        }

        [ApiExposedProperty]
        public Elravo.ModelFramework.CSelectability.SelectabilityModes Selectability
        {
            get
            {
                return this.mSelectability;
            }
            set
            {
                Custodians.Instance.SettingValue<Elravo.ModelFramework.CSelectability.SelectabilityModes>(this, "Selectability", this.mSelectability, value, aVal => mSelectability = aVal);
            }
        }

        /// <summary>
        /// Stored angles are reduced modulo 360, but the custodian receives the value as it was
        /// passed in.
        /// </summary>
        [ApiExposedProperty]
        public double TransformRotation
        {
            get
            {
                return this.mTransformRotation;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "TransformRotation", this.mTransformRotation, value, delegate (double aVal) {
                    // The C# remainder keeps the sign of the dividend. For example, 370 stores 10,
                    // 720 stores 0, -30 stays -30, and -400 stores -40, so negative angles are not
                    // wrapped into 0 to 360.
                    this.mTransformRotation = aVal % 360.0;
                });
            }
        }

        /// <summary>
        /// The four axis components have no range checks and are stored exactly as given.
        /// </summary>
        [ApiExposedProperty]
        public double TransformXAxisX
        {
            get
            {
                return this.mTransformXAxisX;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "TransformXAxisX", this.mTransformXAxisX, value, aVal => mTransformXAxisX = aVal);
            }
        }

        [ApiExposedProperty]
        public double TransformXAxisY
        {
            get
            {
                return this.mTransformXAxisY;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "TransformXAxisY", this.mTransformXAxisY, value, aVal => mTransformXAxisY = aVal);
            }
        }

        [ApiExposedProperty]
        public double TransformYAxisX
        {
            get
            {
                return this.mTransformYAxisX;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "TransformYAxisX", this.mTransformYAxisX, value, aVal => mTransformYAxisX = aVal);
            }
        }

        [ApiExposedProperty]
        public double TransformYAxisY
        {
            get
            {
                return this.mTransformYAxisY;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "TransformYAxisY", this.mTransformYAxisY, value, aVal => mTransformYAxisY = aVal);
            }
        }

        /// <summary>
        /// The transform pivot is separate from PivotX and PivotY, which back the display-name
        /// position, and is stored at full double precision.
        /// </summary>
        [ApiExposedProperty]
        public double TransformPivotX
        {
            get
            {
                return this.mTransformPivotX;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "TransformPivotX", this.mTransformPivotX, value, delegate (double aVal) {
                    this.mTransformPivotX = aVal;
                });
            }
        }

        [ApiExposedProperty]
        public double TransformPivotY
        {
            get
            {
                return this.mTransformPivotY;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "TransformPivotY", this.mTransformPivotY, value, delegate (double aVal) {
                    this.mTransformPivotY = aVal;
                });
            }
        }

        [ApiExposedProperty(HasAlpha=true)]
        public Color OutlineColor
        {
            get
            {
                return this.mOutlineColor;
            }
            set
            {
                Custodians.Instance.SettingValue<Color>(this, "OutlineColor", this.mOutlineColor, value, aVal => mOutlineColor = aVal);
            }
        }

        [ApiExposedProperty]
        public double OutlineSize
        {
            get
            {
                return this.mOutlineSize;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "OutlineSize", this.mOutlineSize, value, aVal => mOutlineSize = aVal);
            }
        }

        [ApiExposedProperty]
        public OutlineStyle OutlineStyle
        {
            get
            {
                return this.mOutlineStyle;
            }
            set
            {
                Custodians.Instance.SettingValue<OutlineStyle>(this, "OutlineStyle", this.mOutlineStyle, value, aVal => mOutlineStyle = aVal);
            }
        }

        /// <summary>
        /// Alias for BackgroundColor, which is inherited from DiagramItem; there is no separate
        /// fill field.
        /// </summary>
        [ApiExposedProperty(HasAlpha=true)]
        public Color FillColor
        {
            get
            {
                return this.BackgroundColor;
            }
            set
            {
                // Writes through the base class setter, so a FillColor change is recorded under
                // whatever name that setter uses, not under FillColor.
                base.BackgroundColor = value;
            }
        }

        [ApiExposedProperty]
        public bool ShowDisplayName
        {
            get
            {
                return this.mShowDisplayName;
            }
            set
            {
                Custodians.Instance.SettingValue<bool>(this, "ShowDisplayName", this.mShowDisplayName, value, aVal => mShowDisplayName = aVal);
            }
        }

        [ApiExposedProperty]
        public Color DisplayNameColor
        {
            get
            {
                return this.mDisplayNameColor;
            }
            set
            {
                Custodians.Instance.SettingValue<Color>(this, "DisplayNameColor", this.mDisplayNameColor, value, aVal => mDisplayNameColor = aVal);
            }
        }

        [ApiExposedProperty]
        public int DisplayNameSize
        {
            get
            {
                return this.mDisplayNameSize;
            }
            set
            {
                Custodians.Instance.SettingValue<int>(this, "DisplayNameSize", this.mDisplayNameSize, value, aVal => mDisplayNameSize = aVal);
            }
        }

        [ApiExposedProperty]
        public bool DropShadow
        {
            get
            {
                return this.mDropShadow;
            }
            set
            {
                Custodians.Instance.SettingValue<bool>(this, "DropShadow", this.mDropShadow, value, aVal => mDropShadow = aVal);
            }
        }

        /// <summary>
        /// No attribute marks this for the API, and values are stored unchecked. The default covers
        /// 0 to 1 on each axis, as set in the field initializer.
        /// </summary>
        public Rect ClipRect
        {
            get
            {
                return this.mClipRect;
            }
            set
            {
                Custodians.Instance.SettingValue<Rect>(this, "ClipRect", this.mClipRect, value, aVal => mClipRect = aVal);
            }
        }

        [ApiExposedProperty]
        public double ImageOpacity
        {
            get
            {
                return this.mImageOpacity;
            }
            set
            {
                Custodians.Instance.SettingValue<double>(this, "ImageOpacity", this.mImageOpacity, value, aVal => mImageOpacity = aVal);
            }
        }

        /// <summary>
        /// Holds the main image dependency. The attributes restrict it to Asset instances of the
        /// image file category and attach AttachedLocationImageCustodian.
        /// </summary>
        [ModelDependencyTypeConstraint(new System.Type[] { typeof(Asset) })]
        [ModelDependencyAssetMimeTypeConstraint(FileCategory.Names.Image)]
        [AttachedCustodian(typeof(AttachedLocationImageCustodian))]
        [ApiExposedProperty]
        public ModelDependency ImageAsset
        {
            get
            {
                return this.mImageAsset;
            }
            set
            {
                Custodians.Instance.SettingValue<ModelDependency>(this, "ImageAsset", this.mImageAsset, value, aVal => mImageAsset = aVal);
            }
        }
        /// <summary>
        /// Plain custodian-backed value with no link in this class to ImageAsset; it keeps -1 until
        /// something assigns it.
        /// </summary>
        public int CachedImageWidth
        {
            get
            {
                return this.mCachedImageWidth;
            }
            set
            {
                Custodians.Instance.SettingValue<int>(this, "CachedImageWidth", this.mCachedImageWidth, value, aVal => mCachedImageWidth = aVal);
            }
        }

        public int CachedImageHeight
        {
            get
            {
                return this.mCachedImageHeight;
            }
            set
            {
                Custodians.Instance.SettingValue<int>(this, "CachedImageHeight", this.mCachedImageHeight, value, aVal => mCachedImageHeight = aVal);
            }
        }

        /// <summary>
        /// Returns the static schema, so schema data is identical across instances; the
        /// TransientModelProperty attribute sets these getters apart from the stored data
        /// properties.
        /// </summary>
        [TransientModelProperty]
        public override IClassSchema ClassSchema
        {
            get
            {
                return sClassSchema;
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
        public IInterfaceSchema FeatureStorageInterfaceSchema
        {
            get
            {
                return sFeatureStorageInterfaceSchema;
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
        public IInterfaceSchema ModelWithAnchorsInterfaceSchema
        {
            get
            {
                return sModelWithAnchorsInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema ShapeInterfaceSchema
        {
            get
            {
                return sShapeInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public override IInterfaceSchema BackgroundColorInterfaceSchema
        {
            get
            {
                return sBackgroundColorInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public override IInterfaceSchema DiagramItemInterfaceSchema
        {
            get
            {
                return sDiagramItemInterfaceSchema;
            }
        }
        [TransientModelProperty]
        public override IInterfaceSchema ShortIdInterfaceSchema
        {
            get
            {
                return sShortIdInterfaceSchema;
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
        public IInterfaceSchema VisibilityInterfaceSchema
        {
            get
            {
                return sVisibilityInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema TransformInterfaceSchema
        {
            get
            {
                return sTransformInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema OutlineInterfaceSchema
        {
            get
            {
                return sOutlineInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema SelectabilityInterfaceSchema
        {
            get
            {
                return sSelectabilityInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema ModelWithDropShadowInterfaceSchema
        {
            get
            {
                return sModelWithDropShadowInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema LocationImageInterfaceSchema
        {
            get
            {
                return sLocationImageInterfaceSchema;
            }
        }

        [TransientModelProperty]
        public IInterfaceSchema ModelWithCustomizableDisplayNameInterfaceSchema
        {
            get
            {
                return sModelWithCustomizableDisplayNameInterfaceSchema;
            }
        }

        /// <summary>
        /// Same object as StaticTypeInfo, so type information is available with or without an
        /// instance.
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
        /// Only drops the cached name. Nothing here raises a change notification, so code that
        /// depends on the display name must react to the change some other way.
        /// </summary>
        public void InvalidateDisplayNameCache()
        {
            this.mDisplayNameCache = null;
        }

        public string UpdateDisplayNameCache()
        {
            string input = string.Empty;
            if (!string.IsNullOrEmpty(input))
            {
                this.mDisplayNameCache = input;
                base.RaisePropertyChanged("DisplayName", false);
            }
            return input;
        }
    }
}
