/*
 * A sealed diagram-item model for a path shape: an ordered list of WorldPoint vertices plus the
 * settings used to draw and label it, such as line caps, line width, outline, fill, a two-axis
 * transform, display-name styling, visibility, selectability, a preview image and feature storage.
 * Most properties keep a private backing field. Each setter goes through
 * Custodians.Instance.SettingValue with the property name, the current value, the new value, a
 * lambda that stores the value and a flag. FillColor and ShapeType do not; they forward to an
 * inherited property or ignore the write. Getters read the fields directly. The constructor
 * creates the vertex list, and Dispose releases the vertex list, the preview asset and the feature
 * storage before the base class.
 */
using ZenreLio.Assets.Tools;
using ZenreLio.General.ModelCustomization;
using ZenreLio.Tools;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.StaticUtils;
using System;
using System.Windows;
using ZalreZo.Data;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Serialization;
using System.ComponentModel;
using Color = Elravo.ModelFramework.Types.Color;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.Events;

namespace ZenreLio.Worlds
{
    /// <summary>
    /// Besides IPath, the class implements several capability interfaces (outline, preview image,
    /// view box, feature storage, technical name, transform, display name, drop shadow), and each
    /// is backed by the properties below.
    /// </summary>
    [ClassId(0x52)]
    [Version(7)]
    [HasOptTechnicalName("Pth")]
    public sealed class Path : DiagramItem, IPath, IBackgroundColorAsFillColor, IModelWithOutline, IModelWithPreviewImage, IModelWithPreviewImageViewBox, IModelWithFeatureStorage, IModelWithOptTechnicalName, IModelWithTransform, ICModelWithCustomizableDisplayName, ICModelWithDropShadow
    {
        #region SchemaStuff

        /// <summary>
        /// The schema accessors are transient and only return static fields. Their values are
        /// shared by every Path instance rather than held per object.
        /// </summary>
        [TransientModelProperty]
        public override IClassSchema ClassSchema { get { return sClassSchema; } }

        [TransientModelProperty]
        public IInterfaceSchema DisplayNameInterfaceSchema { get { return sDisplayNameInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema FeatureStorageInterfaceSchema { get { return sFeatureStorageInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema PreviewImageInterfaceSchema { get { return sPreviewImageInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema PreviewImageViewBoxInterfaceSchema { get { return sPreviewImageViewBoxInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema ShapeInterfaceSchema { get { return sShapeInterfaceSchema; } }
        [TransientModelProperty]
        public override IInterfaceSchema BackgroundColorInterfaceSchema { get { return sBackgroundColorInterfaceSchema; } }
        [TransientModelProperty]
        public override IInterfaceSchema DiagramItemInterfaceSchema { get { return sDiagramItemInterfaceSchema; } }
        [TransientModelProperty]
        public override IInterfaceSchema ShortIdInterfaceSchema { get { return sShortIdInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema OptTechnicalNameInterfaceSchema { get { return sOptTechnicalNameInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema VisibilityInterfaceSchema { get { return sVisibilityInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema TransformInterfaceSchema { get { return sTransformInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema SelectabilityInterfaceSchema { get { return sSelectabilityInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema ModelWithCustomizableDisplayNameInterfaceSchema { get { return sModelWithCustomizableDisplayNameInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema ModelWithDropShadowInterfaceSchema { get { return sModelWithDropShadowInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema OutlineInterfaceSchema { get { return sOutlineInterfaceSchema; } }
        [TransientModelProperty]
        public IInterfaceSchema PathInterfaceSchema { get { return sPathInterfaceSchema; } }

        /// <summary>
        /// The instance TypeInfo and the static StaticTypeInfo return the same sTypeInfo. Code with
        /// only the type, and no Path object, gets the same result as code that has an instance.
        /// </summary>
        [TransientModelProperty]
        public override TypeInfo TypeInfo { get { return sTypeInfo; } }
        [TransientModelProperty]
        public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

        // ReSharper disable MemberCanBePrivate.Global
        private static IClassSchema sClassSchema = null;
        /// <summary>
        /// After the null initializers, nothing in this class assigns these schema fields. The
        /// accessors above return whatever the fields hold at call time.
        /// </summary>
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
        private static IInterfaceSchema sSelectabilityInterfaceSchema = null;
        private static IInterfaceSchema sModelWithCustomizableDisplayNameInterfaceSchema = null;
        private static IInterfaceSchema sModelWithDropShadowInterfaceSchema = null;
        private static IInterfaceSchema sOutlineInterfaceSchema = null;
        private static IInterfaceSchema sPathInterfaceSchema = null;
        /// <summary>
        /// Resolved once, when the Path type is initialized, by passing typeof(Path) to
        /// TypeInfoManager. It is readonly, unlike the schema fields above.
        /// </summary>
        private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Path));
        //ReSharper restore MemberCanBePrivate.Global
        #endregion

        private bool mDropShadow = true;
        private ModelDependency mPreviewImageAsset;
        /// <summary>
        /// The view box starts as a zero-size rectangle at the origin.
        /// </summary>
        private Rect mPreviewImageViewBox = new Rect(0.0, 0.0, 0.0, 0.0);
        private FeatureStorage mFeatureStorage;
        private PreviewImageViewBoxModes mPreviewImageViewBoxMode;
        private bool mAutoPivot = true;
        private string mOptTechnicalName = String.Empty;
        /// <summary>
        /// Not initialized here; the constructor creates it so that the list can be given this
        /// object as its owner.
        /// </summary>
        private CustodianObservableModelList<WorldPoint> mVertices;
        /// <summary>
        /// The pivot coordinates are stored as float even though the PivotX/PivotY properties are
        /// double. The setters cast, so precision narrows: for example, 0.1 is stored as a float
        /// and reads back as about 0.100000001490116.
        /// </summary>
        private float mPivotX;
        private float mPivotY;
        private CVisibility.VisibilityModes mVisibility = CVisibility.VisibilityModes.Visible;
        private CSelectability.SelectabilityModes mSelectability = CSelectability.SelectabilityModes.AlwaysSelectable;
        private double mTransformRotation;
        /// <summary>
        /// Together with the zero-initialized mTransformXAxisY and mTransformYAxisX, the axis
        /// vectors start as (1,0) and (0,1), an identity mapping. Rotation and pivot start at zero.
        /// </summary>
        private double mTransformXAxisX = 1;
        private double mTransformXAxisY;
        private double mTransformYAxisX;
        private double mTransformYAxisY = 1;
        private double mTransformPivotX;
        private double mTransformPivotY;
        private PathCaps mStartCap;
        private PathCaps mEndCap;
        private bool mShowDisplayName = true;
        /// <summary>
        /// The default label style is white text at size 11 with the label shown. The outline color
        /// below is a default-constructed Color with width 1.
        /// </summary>
        private Color mDisplayNameColor = new Color(System.Windows.Media.Colors.White);
        private int mDisplayNameSize = 11;
        private double mLineWidth = 1;
        private Color mOutlineColor = new Color();
        private double mOutlineSize = 1;
        private OutlineStyle mOutlineStyle;

        /// <summary>
        /// The vertex list is built with this object and the name "Vertices", the same name the
        /// Vertices setter passes to the custodian.
        /// </summary>
        public Path()
        {
            mVertices = new CustodianObservableModelList<WorldPoint>(this, "Vertices");
        }

        /// <summary>
        /// Teardown order: the current vertex list is cleared and disposed first. The preview asset
        /// and the feature storage then each go to WrappedDispose with a callback that nulls the
        /// property through its public setter, so those clears pass through the custodian like any
        /// other write. base.Dispose runs last, so the base object is still intact while these
        /// steps run.
        /// </summary>
        public override void Dispose()
        {
            mVertices.ClearAndDispose();
            WrappedDisposeMethods.WrappedDispose(mPreviewImageAsset, delegate { PreviewImageAsset = null; });
            WrappedDisposeMethods.WrappedDispose(mFeatureStorage, delegate { FeatureStorage = null; });
            base.Dispose();
        }

        [ApiExposedProperty]
        public PathCaps StartCap
        {
            get { return mStartCap; }
            set
            {
                // The name string passed to SettingValue matches the property name in every
                // custodian-routed setter in this class. Renaming a property without updating its
                // string would make the two differ. The lambda is the only place where the field
                // is actually written.
                Custodians.Instance.SettingValue(this, "StartCap", mStartCap, value,
                    aVal => mStartCap = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public PathCaps EndCap
        {
            get { return mEndCap; }
            set
            {
                Custodians.Instance.SettingValue(this, "EndCap", mEndCap, value,
                    aVal => mEndCap = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public double LineWidth
        {
            get { return mLineWidth; }
            set
            {
                // The value reaches the custodian unchecked; zero or negative widths are not
                // rejected here.
                Custodians.Instance.SettingValue(this, "LineWidth", mLineWidth, value,
                    aVal => mLineWidth = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty(HasAlpha = true)]
        public Color OutlineColor
        {
            get { return mOutlineColor; }
            set
            {
                Custodians.Instance.SettingValue(this, "OutlineColor", mOutlineColor, value,
                    aVal => mOutlineColor = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public double OutlineSize
        {
            get { return mOutlineSize; }
            set
            {
                Custodians.Instance.SettingValue(this, "OutlineSize", mOutlineSize, value,
                    aVal => mOutlineSize = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public OutlineStyle OutlineStyle
        {
            get { return mOutlineStyle; }
            set
            {
                Custodians.Instance.SettingValue(this, "OutlineStyle", mOutlineStyle, value,
                    aVal => mOutlineStyle = aVal, CustodianPropertyFlag.None);
            }
        }

        /// <summary>
        /// There is no field of its own. FillColor reads and writes the inherited BackgroundColor,
        /// so both names always show the same value, and a write follows whatever the
        /// BackgroundColor setter does.
        /// </summary>
        [ApiExposedProperty(HasAlpha = true)]
        public Color FillColor
        {
            get { return BackgroundColor; }
            set { BackgroundColor = value; }
        }

        /// <summary>
        /// The value is always ShapeType.Path. The empty setter ignores every assignment, so
        /// writing this property through the API or a converter has no effect.
        /// </summary>
        [ApiExposedProperty(ReadOnly = true)]
        [TransientModelProperty]
        [NullConverter]
        public ShapeType ShapeType
        {
            get { return ShapeType.Path; }
            set {}
        }

        /// <summary>
        /// The setter replaces the whole list instance rather than its contents. Dispose later acts
        /// only on the instance that is current at that time.
        /// </summary>
        [ObservableListConverter]
        public CustodianObservableModelList<WorldPoint> Vertices
        {
            get { return mVertices; }
            set
            {
                Custodians.Instance.SettingValue(this, "Vertices", mVertices, value,
                    aVal => mVertices = aVal, CustodianPropertyFlag.None);
            }
        }

        /// <summary>
        /// Exposed to the API under the name DisplayNamePosX. The old value handed to the custodian
        /// is the float field widened to double, while the new value is the full double before the
        /// cast.
        /// </summary>
        [ApiExposedProperty("DisplayNamePosX", true)]
        public double PivotX
        {
            get { return mPivotX; }
            set
            {
                Custodians.Instance.SettingValue(this, "PivotX", mPivotX, value,
                    aVal => mPivotX = ((float)aVal), CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty("DisplayNamePosY", true)]
        public double PivotY
        {
            get { return mPivotY; }
            set
            {
                Custodians.Instance.SettingValue(this, "PivotY", mPivotY, value,
                    aVal => mPivotY = ((float)aVal), CustodianPropertyFlag.None);
            }
        }

        /// <summary>
        /// Exposed to the API as AutoDisplayNamePosition. It defaults to true.
        /// </summary>
        [ApiExposedProperty("AutoDisplayNamePosition", true)]
        public bool AutoPivot
        {
            get { return mAutoPivot; }
            set
            {
                Custodians.Instance.SettingValue(this, "AutoPivot", mAutoPivot, value,
                    aVal => mAutoPivot = aVal, CustodianPropertyFlag.None);
            }
        }

        public FeatureStorage FeatureStorage
        {
            get { return mFeatureStorage; }
            set
            {
                // This is the only setter in the class that passes
                // CustodianPropertyFlag.SettingConsistent; all the others pass None. Dispose also
                // clears it through this setter.
                Custodians.Instance.SettingValue(this, "FeatureStorage", mFeatureStorage, value,
                    aVal => mFeatureStorage = aVal, CustodianPropertyFlag.SettingConsistent);
            }
        }

        public Rect PreviewImageViewBox
        {
            get { return mPreviewImageViewBox; }
            set
            {
                Custodians.Instance.SettingValue(this, "PreviewImageViewBox", mPreviewImageViewBox, value,
                    aVal => mPreviewImageViewBox = aVal, CustodianPropertyFlag.None);
            }
        }

        public PreviewImageViewBoxModes PreviewImageViewBoxMode
        {
            get { return mPreviewImageViewBoxMode; }
            set
            {
                Custodians.Instance.SettingValue(this, "PreviewImageViewBoxMode", mPreviewImageViewBoxMode, value,
                    aVal => mPreviewImageViewBoxMode = aVal, CustodianPropertyFlag.None);
            }
        }

        /// <summary>
        /// Starts as String.Empty. The setter performs no null or format check before handing the
        /// value to the custodian.
        /// </summary>
        public string OptTechnicalName
        {
            get { return mOptTechnicalName; }
            set
            {
                Custodians.Instance.SettingValue(this, "OptTechnicalName", mOptTechnicalName, value,
                    aVal => mOptTechnicalName = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public CVisibility.VisibilityModes Visibility
        {
            get { return mVisibility; }
            set
            {
                Custodians.Instance.SettingValue(this, "Visibility", mVisibility, value,
                    aVal => mVisibility = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public CSelectability.SelectabilityModes Selectability
        {
            get { return mSelectability; }
            set
            {
                Custodians.Instance.SettingValue(this, "Selectability", mSelectability, value,
                    aVal => mSelectability = aVal, CustodianPropertyFlag.None);
            }
        }

        /// <summary>
        /// The attributes constrain the dependency to an Asset of the image file category and
        /// attach a preview-image container custodian. Dispose clears it through this setter.
        /// </summary>
        [ModelDependencyTypeConstraint(typeof(ZenreLio.Assets.Asset))]
        [ModelDependencyAssetMimeTypeConstraint(ZalreZo.Data.FileCategory.Names.Image)]
        [AttachedCustodian(typeof(AttachedPreviewImageContainerCustodian))]
        [ApiExposedProperty]
        public ModelDependency PreviewImageAsset
        {
            get { return mPreviewImageAsset; }
            set
            {
                Custodians.Instance.SettingValue(this, "PreviewImageAsset", mPreviewImageAsset, value,
                    aVal => mPreviewImageAsset = aVal, CustodianPropertyFlag.None);
            }
        }

        /// <summary>
        /// There is no backing field. The text is read from and written to LocalizationHelper under
        /// the key "DisplayName". The old value given to the custodian is the current localized
        /// text, fetched again by calling the getter.
        /// </summary>
        [LocalizedStringModelProperty]
        public override string DisplayName
        {
            get { return LocalizationHelper.Instance.GetText(this, "DisplayName"); }
            set
            {
                Custodians.Instance.SettingValue(this, "DisplayName", DisplayName, value,
                    aVal => LocalizationHelper.Instance.SetText(this, "DisplayName", aVal), CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public double TransformRotation
        {
            get { return mTransformRotation; }
            set
            {
                // The value is reduced with C#'s remainder operator, which keeps the sign of the
                // input. For example, 450 becomes 90, 360 becomes 0, -30 stays -30 and -450
                // becomes -90, so stored angles lie strictly between -360 and 360. The custodian
                // receives the unreduced value, while the field holds the reduced one.
                Custodians.Instance.SettingValue(this, "TransformRotation", mTransformRotation, value,
                    aVal => mTransformRotation = aVal % 360, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public double TransformXAxisX
        {
            get { return mTransformXAxisX; }
            set
            {
                // The four axis components are independent settings; nothing here keeps them
                // consistent with TransformRotation or normalizes them.
                Custodians.Instance.SettingValue(this, "TransformXAxisX", mTransformXAxisX, value,
                    aVal => mTransformXAxisX = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public double TransformXAxisY
        {
            get { return mTransformXAxisY; }
            set
            {
                Custodians.Instance.SettingValue(this, "TransformXAxisY", mTransformXAxisY, value,
                    aVal => mTransformXAxisY = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public double TransformYAxisX
        {
            get { return mTransformYAxisX; }
            set
            {
                Custodians.Instance.SettingValue(this, "TransformYAxisX", mTransformYAxisX, value,
                    aVal => mTransformYAxisX = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public double TransformYAxisY
        {
            get { return mTransformYAxisY; }
            set
            {
                Custodians.Instance.SettingValue(this, "TransformYAxisY", mTransformYAxisY, value,
                    aVal => mTransformYAxisY = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public double TransformPivotX
        {
            get { return mTransformPivotX; }
            set
            {
                // The transform pivot is separate from PivotX/PivotY. It is stored as a full
                // double and has no API alias.
                Custodians.Instance.SettingValue(this, "TransformPivotX", mTransformPivotX, value,
                    aVal => mTransformPivotX = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public double TransformPivotY
        {
            get { return mTransformPivotY; }
            set
            {
                Custodians.Instance.SettingValue(this, "TransformPivotY", mTransformPivotY, value,
                    aVal => mTransformPivotY = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public bool ShowDisplayName
        {
            get { return mShowDisplayName; }
            set
            {
                Custodians.Instance.SettingValue(this, "ShowDisplayName", mShowDisplayName, value,
                    aVal => mShowDisplayName = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public Color DisplayNameColor
        {
            get { return mDisplayNameColor; }
            set
            {
                Custodians.Instance.SettingValue(this, "DisplayNameColor", mDisplayNameColor, value,
                    aVal => mDisplayNameColor = aVal, CustodianPropertyFlag.None);
            }
        }

        /// <summary>
        /// Stored as an int with no range check. Zero or negative sizes pass through to the
        /// custodian unchanged.
        /// </summary>
        [ApiExposedProperty]
        public int DisplayNameSize
        {
            get { return mDisplayNameSize; }
            set
            {
                Custodians.Instance.SettingValue(this, "DisplayNameSize", mDisplayNameSize, value,
                    aVal => mDisplayNameSize = aVal, CustodianPropertyFlag.None);
            }
        }

        [ApiExposedProperty]
        public bool DropShadow
        {
            get { return mDropShadow; }
            set
            {
                // An anonymous delegate is used here instead of a lambda; it stores the value in
                // the same way as the other setters. The shadow defaults to on.
                Custodians.Instance.SettingValue(this, "DropShadow", mDropShadow, value,
                    delegate(bool aVal)
                    {
                        mDropShadow = aVal;
                    }, CustodianPropertyFlag.None);
            }
        }
    }
}
