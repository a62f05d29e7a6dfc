using System;
using System.Linq;

using System.Windows;

using ZenreLio.Worlds;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Types;
using ZenreLio.Assets;
using Elravo.Tools.StaticUtils;
using ZalreZo.Data;
using ZenreLio.General.ModelCustomization;
using Elravo.ModelFramework.Serialization;
using ZenreLio.Tools;
using ZenreLio.Assets.Tools;
using ZenreLio.Story.Tools;
using ZenreLio.Worlds.Tools;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Utils;
using Elravo.Wpf.Framework.Commands;
using Custodian = Elravo.ModelFramework.Custodian;

namespace ZenreLio.Worlds
{
  [Version(1)]
  [HasOptTechnicalName("LTx")]
  [ClassId(171)]
  public sealed class LocationText: Elravo.ModelFramework.DiagramItem, ILocationText, ICShape,
    Elravo.ModelFramework.IModelWithPreviewImage, Elravo.ModelFramework.IModelWithPreviewImageViewBox,
    Elravo.ModelFramework.ICPreviewImageViewBox, Elravo.ModelFramework.ICPreviewImage,
    ZenreLio.General.ModelCustomization.IModelWithFeatureStorage, Elravo.ModelFramework.IPropertyChangedNotifier,
    ZenreLio.General.ModelCustomization.ICFeatureStorage,
    Elravo.ModelFramework.IModelWithCalculatedDisplayName, Elravo.ModelFramework.ICCalculatedDisplayName,
    Elravo.ModelFramework.IModelWithCachedDisplayName, Elravo.ModelFramework.IModelWithDisplayName,
    Elravo.ModelFramework.ICDisplayName, Elravo.ModelFramework.IModelWithOptTechnicalName,
    Elravo.ModelFramework.ICOptTechnicalName, IModelWithAnchors, ICModelWithAnchors, IWorldsItem,
    Elravo.ModelFramework.IDiagramItem, Elravo.ModelFramework.IModelWithBackgroundColor,
    Elravo.ModelFramework.ICBackgroundColor, Elravo.ModelFramework.IModelWithShortId,
    Elravo.ModelFramework.ICShortId, Elravo.ModelFramework.Localization.IModelWithLocalizedStrings,
    Elravo.ModelFramework.Localization.ICLocalizedStrings, Elravo.ModelFramework.ICDiagramItem,
    Elravo.ModelFramework.IModelWithVisibility, Elravo.ModelFramework.ICVisibility,
    Elravo.ModelFramework.IModelWithSelectability, Elravo.ModelFramework.IBusinessModel,
    Elravo.ModelFramework.ILegacyHierarchicalModel, Elravo.ModelFramework.IModelWithParent,
    Elravo.ModelFramework.Events.IModelUnchainingHandler, Elravo.ModelFramework.Events.IModelChainedHandler,
    Elravo.ModelFramework.ICParent, Elravo.ModelFramework.IModelWithProjectPartition,
    Elravo.ModelFramework.Schema.IQueryableModel, Elravo.ModelFramework.IBaseModelBase,
    Elravo.ModelFramework.IModelBase, Elravo.ModelFramework.IPublicPropertyChangedRaiser,
    System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging,
    System.IDisposable, Elravo.ModelFramework.Events.IModelDeletedHandler,
    Elravo.ModelFramework.Events.IModelDeletingHandler, Elravo.ModelFramework.Schema.IQueryable,
    Elravo.ModelFramework.ICProjectPartition, Elravo.ModelFramework.ICSelectability,
    IModelWithTransform, ICTransform, IBackgroundColorAsFillColor, IModelWithOutline, ICOutline,
    ICLocationText, ICModelWithDropShadow, Elravo.ModelFramework.Schema.IContract
  {
    #region Fields

    /// <summary>
    /// backing field for <see cref="LocationText.ShapeType"/>
    /// </summary>
    private ShapeType mZoneType = ShapeType.Rectangle;

    /// <summary>
    /// backing field for <see cref="LocationText.FeatureStorage"/>
    /// </summary>
    private FeatureStorage mFeatureStorage;
    /// <summary>
    /// backing field for <see cref="LocationText.DropShadow"/>
    /// </summary>
    private bool mDropShadow = true;
    /// <summary>
    /// backing field for <see cref="LocationText.PreviewImageViewBox"/>
    /// </summary>
    private Rect mPreviewImageViewBox = new Rect(0,0,0,0);

    /// <summary>
    /// backing field for <see cref="LocationText.FirstCreationByUser"/>
    /// </summary>
    private bool mFirstCreationByUser;
    /// <summary>
    /// backing field for <see cref="LocationText.PreviewImageAsset"/>
    /// </summary>
    private ModelDependency mPreviewImageAsset;
    /// <summary>
    /// backing field for <see cref="LocationText.Vertices"/>
    /// </summary>
    private CustodianObservableModelList<WorldPoint> mVertices;
    /// <summary>
    /// backing field for <see cref="LocationText.Anchors"/>
    /// </summary>
    private CustodianObservableModelList<LocationItemAnchor> mAnchors;
    /// <summary>
    /// backing field for <see cref="LocationText.PreviewImageViewBoxMode"/>
    /// </summary>
    private PreviewImageViewBoxModes mPreviewImageViewBoxMode;
    /// <summary>
    /// backing field for <see cref="LocationText.PivotX"/>
    /// </summary>
    private float mPivotX;
    /// <summary>
    /// backing field for <see cref="LocationText.PivotY"/>
    /// </summary>
    private float mPivotY;
    /// <summary>
    /// backing field for <see cref="LocationText.AutoPivot"/>
    /// </summary>
    private bool mAutoPivot;
    /// <summary>
    /// backing field for <see cref="LocationText.OptTechnicalName"/>
    /// </summary>
    private string mOptTechnicalName = string.Empty;
    /// <summary>
    /// backing field for <see cref="LocationText.Visibility"/>
    /// </summary>
    private Elravo.ModelFramework.CVisibility.VisibilityModes mVisibility = Elravo.ModelFramework.CVisibility.VisibilityModes.Visible;
    /// <summary>
    /// backing field for <see cref="LocationText.Selectability"/>
    /// </summary>
    private Elravo.ModelFramework.CSelectability.SelectabilityModes mSelectability = Elravo.ModelFramework.CSelectability.SelectabilityModes.Selectable;
    /// <summary>
    /// backing field for <see cref="LocationText.TransformRotation"/>
    /// </summary>
    private double mTransformRotation;
    /// <summary>
    /// backing field for <see cref="LocationText.TransformXAxisX"/>
    /// </summary>
    private double mTransformXAxisX = 1;
    /// <summary>
    /// backing field for <see cref="LocationText.TransformXAxisY"/>
    /// </summary>
    private double mTransformXAxisY;
    /// <summary>
    /// backing field for <see cref="LocationText.TransformYAxisX"/>
    /// </summary>
    private double mTransformYAxisX;
    /// <summary>
    /// backing field for <see cref="LocationText.TransformYAxisY"/>
    /// </summary>
    private double mTransformYAxisY = 1;
    /// <summary>
    /// backing field for <see cref="LocationText.TransformPivotX"/>
    /// </summary>
    private double mTransformPivotX;
    /// <summary>
    /// backing field for <see cref="LocationText.TransformPivotY"/>
    /// </summary>
    private double mTransformPivotY;
    /// <summary>
    /// backing field for <see cref="LocationText.OutlineColor"/>
    /// </summary>
    private Elravo.ModelFramework.Types.Color mOutlineColor = new Elravo.ModelFramework.Types.Color();
    /// <summary>
    /// backing field for <see cref="LocationText.OutlineSize"/>
    /// </summary>
    private double mOutlineSize = 1;
    /// <summary>
    /// backing field for <see cref="LocationText.OutlineStyle"/>
    /// </summary>
    private OutlineStyle mOutlineStyle;
    /// <summary>
    /// backing field for <see cref="LocationText.ForcedWidth"/>
    /// </summary>
    private double mForcedWidth;
    /// <summary>
    /// backing field for <see cref="LocationText.ForcedHeight"/>
    /// </summary>
    private double mForcedHeight;
    /// <summary>
    /// backing field for <see cref="LocationText.DisplayName"/>
    /// </summary>
    private string mDisplayNameCache;
    /// <summary>
    /// backing field for <see cref="LocationText.DisplayNameOverride"/>
    /// </summary>
    private string mDisplayNameOverride = string.Empty;
    /// <summary>
    /// backing field for <see cref="LocationText.ShowCalculatedDisplayName"/>
    /// </summary>
    private bool mShowCalculatedDisplayName = true;
    #endregion
    #region Properties
    #region Shape

    /// <summary>
    /// type of the location area
    /// </summary>
    /// <remarks>
    /// This property is readonly by convention, attempts to set it are ignored, because this api doesn't implement the functionality to change the zone type.
    /// </remarks>
    [ApiExposedProperty(ReadOnly = true)]
    public ShapeType ShapeType
    {
     	get	{ return mZoneType; }
        // mZoneType is never written anywhere in this class, so reads always return Rectangle.
        set	{ /* no property implementation for ZoneType */ }
    }


    #endregion
    #region ICModelWithFeatureStorage

    /// <summary>
    /// stores additional Features.
    /// </summary>
    public FeatureStorage FeatureStorage
    {
      get { return mFeatureStorage; }
      set
      {
        // This is the only setter in the class flagged Owning; all the others pass None.
        Custodian.Custodians.Instance.SettingValue(
          this,
          "FeatureStorage",
          mFeatureStorage,
          value,
          aVal => mFeatureStorage = aVal,
          CustodianPropertyFlag.Owning
        );
      }
    }


    #endregion
    #region ICPreviewImageViewBox

    /// <summary>
    /// Defines which part of the model preview image is shown in a model-instance.
    /// </summary>
    public Rect PreviewImageViewBox
    {
      get { return mPreviewImageViewBox; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "PreviewImageViewBox",
          mPreviewImageViewBox,
          value,
          aVal => mPreviewImageViewBox = aVal,
          CustodianPropertyFlag.None
        );
      }
    }


    #endregion
    #region ICPreviewImageViewBoxMode

    /// <summary>
    /// Defines the mode for PreviewImageViewBox (alignment, free).
    /// </summary>
    public PreviewImageViewBoxModes PreviewImageViewBoxMode
    {
      get { return mPreviewImageViewBoxMode; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "PreviewImageViewBoxMode",
          mPreviewImageViewBoxMode,
          value,
          aVal => mPreviewImageViewBoxMode = aVal,
          CustodianPropertyFlag.None
        );
      }
    }


    #endregion
    #region CModelWithPreviewImage

    /// <summary>
    /// Set to true on a created instance if can be assumed the user just explicitly created the instance.
    /// </summary>
    [TransientModelProperty]
    [MutableModelProperty]
    public bool FirstCreationByUser
    {
      get { return mFirstCreationByUser; }
      set 
      {
        // Written directly rather than through Custodians, so none of the custodian change
        // handling applies. The property is also marked transient.
        mFirstCreationByUser = value;
      }
    }


    #endregion
    #region ICModelWithPreviewImage

    /// <summary>
    /// Preview image dependency <see cref="Asset"/>/>.
    /// </summary>
    /// <remarks>
    /// You can remove the preview image by setting this to null.
    /// </remarks>
    [ApiExposedProperty()]
    [ModelDependencyTypeConstraint(typeof(Asset))]
    [ModelDependencyAssetMimeTypeConstraint(FileCategory.Names.Image)]
    [AttachedCustodian(typeof(AttachedPreviewImageContainerCustodian))]
    public ModelDependency PreviewImageAsset
    {
      get { return mPreviewImageAsset; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "PreviewImageAsset",
          mPreviewImageAsset,
          value,
          aVal => mPreviewImageAsset = aVal,
          CustodianPropertyFlag.None
        );
      }
    }


    #endregion
    #region ICCalculatedDisplayName

    /// <summary>
    /// Caches display name until the model is changed. When the cache is empty, it is updated
    /// from the location text.
    /// </summary>
    [MutableModelProperty]
    [CalculatedModelProperty]
    [LocalizedStringModelProperty]
    public override string DisplayName
    {
      get
      { 
        // A null cache means the name is recomputed. UpdateDisplayNameCache stores only non-empty
        // text, so while the location text is empty, every read recomputes it and returns an empty
        // string.
        return mDisplayNameCache ?? UpdateDisplayNameCache();
      }
      set
      {
        // The assigned value is ignored because the name is calculated. The setter only drops the
        // cache and asks Custodians to recalculate DisplayName. The cache is cleared first, so any
        // read after that recomputes the name.
        InvalidateDisplayNameCache();

        Custodian.Custodians.Instance.SettingCalculatedValue<string>(this, "DisplayName");
      }
    }


    #endregion
    #region ICModelWithDisplayName

    /// <summary>
    /// if a string is set, this string is used instead of dynamically generating the display name
    /// </summary>
    public string DisplayNameOverride
    {
      get { return mDisplayNameOverride; }
      set
      {
        // The current value is read through the getter, which returns the same field.
        Custodian.Custodians.Instance.SettingValue(
            this,
            "DisplayNameOverride",
            DisplayNameOverride,
            value,
            aVal => mDisplayNameOverride = aVal,
            CustodianPropertyFlag.None
        );
        // DisplayName is marked for recalculation after every write to the override, whether or
        // not the value changed.
        Custodian.Custodians.Instance.SettingCalculatedValue<string>(this, "DisplayName");
      }
    }

    /// <summary>
    /// Determines whether the calculated display name is shown.
    /// </summary>
    public bool ShowCalculatedDisplayName
    {
      get { return mShowCalculatedDisplayName; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
            this,
            "ShowCalculatedDisplayName",
            ShowCalculatedDisplayName,
            value,
            aVal => mShowCalculatedDisplayName = aVal,
            CustodianPropertyFlag.None
        );
        // A change here switches the shown name, so DisplayName is marked for recalculation after
        // every write.
        Custodian.Custodians.Instance.SettingCalculatedValue<string>(this, "DisplayName");
      }
    }


    #endregion
    #region CLocationText

    /// <summary>
    /// holds the points of the outline
    /// </summary>
    [ObservableListConverter]
    public CustodianObservableModelList<WorldPoint> Vertices
    {
     get { return mVertices;}
     set
     {
		Custodian.Custodians.Instance.SettingValue(
			this,
			"Vertices",
			mVertices,
			value,
			aVal => mVertices = aVal,
			CustodianPropertyFlag.None
			);
     }
    }

    /// <summary>
    /// Contains all hooks belonging to this text.
    /// </summary>
    [ApiExposedProperty(ReadOnly = true)]
    [ObservableListConverter]
    public CustodianObservableModelList<LocationItemAnchor> Anchors
    {
     get { return mAnchors;}
     set
     {
		Custodian.Custodians.Instance.SettingValue(
			this,
			"Anchors",
			mAnchors,
			value,
			aVal => mAnchors = aVal,
			CustodianPropertyFlag.None
			);
     }
    }

    /// <summary>
    /// position of the displayname in relation to the pivotpoint
    /// </summary>
    [ApiExposedProperty("DisplayNamePosX", true)]
    public double PivotX
    {
     // The getter widens the stored float, so a value set as 0.1 reads back as about
     // 0.10000000149.
     get { return mPivotX;}
     set
     {
		// The value is narrowed to float on write. The old value is passed widened from the stored
		// float, so it matches what the getter returns.
		Custodian.Custodians.Instance.SettingValue(
			this,
			"PivotX",
			(double)mPivotX,
			value,
			aVal => mPivotX = (float)aVal,
			CustodianPropertyFlag.None
			);
     }
    }

    /// <summary>
    /// position of the displayname in relation to the pivotpoint
    /// </summary>
    [ApiExposedProperty("DisplayNamePosY", true)]
    public double PivotY
    {
     get { return mPivotY;}
     set
     {
		// Narrowed to float on write, the same as PivotX.
		Custodian.Custodians.Instance.SettingValue(
			this,
			"PivotY",
			(double)mPivotY,
			value,
			aVal => mPivotY = (float)aVal,
			CustodianPropertyFlag.None
			);
     }
    }

    /// <summary>
    /// determines if the display name is automatically placed within the text, or aligned at the pivot point
    /// </summary>
    [ApiExposedProperty("AutoDisplayNamePosition", true)]
    public bool AutoPivot
    {
     get { return mAutoPivot;}
     set
     {
		Custodian.Custodians.Instance.SettingValue(
			this,
			"AutoPivot",
			mAutoPivot,
			value,
			aVal => mAutoPivot = aVal,
			CustodianPropertyFlag.None
			);
     }
    }


    #endregion
    #region ICModelWithOptTechnicalName

    /// <summary>
    /// Technical name for Exports
    /// </summary>
    public string OptTechnicalName
    {
     get { return mOptTechnicalName;}
     set
     {
		Custodian.Custodians.Instance.SettingValue(
			this,
			"OptTechnicalName",
			mOptTechnicalName,
			value,
			aVal => mOptTechnicalName = aVal,
			CustodianPropertyFlag.None
			);
     }
    }


    #endregion
    #region CModelWithVisibility

    /// <summary>
    /// Visibility Mode.
    /// </summary>
    [ApiExposedProperty()]
    public Elravo.ModelFramework.CVisibility.VisibilityModes Visibility
    {
      get { return mVisibility; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "Visibility",
          mVisibility,
          value,
          aVal => mVisibility = aVal,
          CustodianPropertyFlag.None
        );
      }
    }


    #endregion
    #region CModelWithSelectability

    /// <summary>
    /// Selectability Mode.
    /// </summary>
    [ApiExposedProperty()]
    public Elravo.ModelFramework.CSelectability.SelectabilityModes Selectability
    {
      get { return mSelectability; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "Selectability",
          mSelectability,
          value,
          aVal => mSelectability = aVal,
          CustodianPropertyFlag.None
        );
      }
    }


    #endregion
    #region CModelWithTransform

    /// <summary>
    /// Transformation in degrees rotation.
    /// </summary>
    [ApiExposedProperty()]
    public double TransformRotation
    {
      get { return mTransformRotation; }
      set
      {
        // Rotation is reduced modulo 360 on write, and the sign of the input is kept. For example,
        // 370 becomes 10, -30 stays -30 and -400 becomes -40.
        Custodian.Custodians.Instance.SettingValue(
          this,
          "TransformRotation",
          mTransformRotation,
          value,
          aVal => mTransformRotation = aVal % 360,
          CustodianPropertyFlag.None
        );
      }
    }

    /// <summary>
    /// Transformation - New X-Axis X.
    /// </summary>
    [ApiExposedProperty()]
    public double TransformXAxisX
    {
      get { return mTransformXAxisX; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "TransformXAxisX",
          mTransformXAxisX,
          value,
          aVal => mTransformXAxisX = aVal,
          CustodianPropertyFlag.None
        );
      }
    }

    /// <summary>
    /// Transformation - New X-Axis Y.
    /// </summary>
    [ApiExposedProperty()]
    public double TransformXAxisY
    {
      get { return mTransformXAxisY; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "TransformXAxisY",
          mTransformXAxisY,
          value,
          aVal => mTransformXAxisY = aVal,
          CustodianPropertyFlag.None
        );
      }
    }

    /// <summary>
    /// Transformation - New Y-Axis X.
    /// </summary>
    [ApiExposedProperty()]
    public double TransformYAxisX
    {
      get { return mTransformYAxisX; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "TransformYAxisX",
          mTransformYAxisX,
          value,
          aVal => mTransformYAxisX = aVal,
          CustodianPropertyFlag.None
        );
      }
    }

    /// <summary>
    /// Transformation - New Y-Axis Y.
    /// </summary>
    [ApiExposedProperty()]
    public double TransformYAxisY
    {
      get { return mTransformYAxisY; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "TransformYAxisY",
          mTransformYAxisY,
          value,
          aVal => mTransformYAxisY = aVal,
          CustodianPropertyFlag.None
        );
      }
    }

    /// <summary>
    /// Transformation x-coordinate of rotation center.
    /// </summary>
    [ApiExposedProperty()]
    public double TransformPivotX
    {
      get { return mTransformPivotX; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "TransformPivotX",
          mTransformPivotX,
          value,
          aVal => mTransformPivotX = aVal,
          CustodianPropertyFlag.None
        );
      }
    }

    /// <summary>
    /// Transformation y-coordinate of rotation center.
    /// </summary>
    [ApiExposedProperty()]
    public double TransformPivotY
    {
      get { return mTransformPivotY; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "TransformPivotY",
          mTransformPivotY,
          value,
          aVal => mTransformPivotY = aVal,
          CustodianPropertyFlag.None
        );
      }
    }


    #endregion
    #region ICModelWithOutline

    /// <summary>
    /// Outlinecolor.
    /// </summary>
    [ApiExposedProperty(HasAlpha=true)]
    public Elravo.ModelFramework.Types.Color OutlineColor
    {
      get { return mOutlineColor; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "OutlineColor",
          mOutlineColor,
          value,
          aVal => mOutlineColor = aVal,
          CustodianPropertyFlag.None
        );
      }
    }

    /// <summary>
    /// Width of the outline - thickness.
    /// </summary>
    [ApiExposedProperty()]
    public double OutlineSize
    {
      get { return mOutlineSize; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "OutlineSize",
          mOutlineSize,
          value,
          aVal => mOutlineSize = aVal,
          CustodianPropertyFlag.None
        );
      }
    }

    /// <summary>
    /// Style (Pattern).
    /// </summary>
    [ApiExposedProperty()]
    public OutlineStyle OutlineStyle
    {
      get { return mOutlineStyle; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "OutlineStyle",
          mOutlineStyle,
          value,
          aVal => mOutlineStyle = aVal,
          CustodianPropertyFlag.None
        );
      }
    }


    #endregion
    #region ICLocationText

    /// <summary>
    /// used in object editor, to override width calculations
    /// </summary>
    [ApiExposedProperty]
    public double ForcedWidth
    {
      get { return mForcedWidth; }
      set
      {
        // Negative widths are clamped on write, so -5 is stored as 0. The clamp runs inside the
        // writer, so the stored value can differ from the value handed to Custodians.
        Custodian.Custodians.Instance.SettingValue(
          this,
          "ForcedWidth",
          mForcedWidth,
          value,
          aVal => mForcedWidth = Math.Max( 0, aVal ),
          CustodianPropertyFlag.None
        );
      }
    }


    /// <summary>
    /// used in object editor, to override height calculations
    /// </summary>
    [ApiExposedProperty]
    public double ForcedHeight
    {
      get { return mForcedHeight; }
      set
      {
        // Negative heights are clamped to 0 in the same way as ForcedWidth.
        Custodian.Custodians.Instance.SettingValue(
          this,
          "ForcedHeight",
          mForcedHeight,
          value,
          aVal => mForcedHeight = Math.Max( 0, aVal ),
          CustodianPropertyFlag.None
        );
      }
    }


    #endregion
    #region ICBackgroundColorAsFillColor

    /// <summary>
    /// Backgroundcolor.
    /// </summary>
    [ApiExposedProperty(HasAlpha=true)]
    public Elravo.ModelFramework.Types.Color FillColor
    {
      // FillColor has no field of its own. It reads and writes the base BackgroundColor, so both
      // names always return the same value.
      get { return base.BackgroundColor;}
      set
      {
        base.BackgroundColor = value;
      }
    }


    #endregion
    #region ICModelWithDropShadow

    /// <summary>
    /// Has the location text a drop shadow?
    /// </summary>
    [ApiExposedProperty()]
    public bool DropShadow
    {
      get { return mDropShadow; }
      set
      {
        Custodian.Custodians.Instance.SettingValue(
          this,
          "DropShadow",
          mDropShadow,
          value,
          aVal => mDropShadow = aVal,
          CustodianPropertyFlag.None
        );
      }
    }


    #endregion
    #endregion

    // -------------------------------------------------------------------------
    #region Constructor

    /// <summary>
    /// Creates the lists and takes the background color over as outline color,
    /// leaving a transparent background and no outline width.
    /// </summary>
    public LocationText()
    {
      // Each list is created with this object as owner and under the same name its property setter
      // passes to Custodians.
      mVertices = new CustodianObservableModelList<WorldPoint>(this, "Vertices");
      mAnchors = new CustodianObservableModelList<LocationItemAnchor>(this, "Anchors");

      // All three initial values are applied inside OrderManager.DoOccluded.
      OrderManager.Instance.DoOccluded(
        () =>
        {
          // Order matters here. The outline color is built from the background while the
          // background still has its original alpha. It is assigned to the field directly,
          // bypassing the OutlineColor setter.
          mOutlineColor = new Elravo.ModelFramework.Types.Color(base.BackgroundColor);
          // Alpha is set on the Color returned by the base property, not through the
          // BackgroundColor setter.
          base.BackgroundColor.Alpha = 0f;
          // Goes through the setter and overrides the field default of 1.
          OutlineSize = 0;
        });
    }

    #endregion
    // -------------------------------------------------------------------------
    #region Overriden Methods
    public override void Dispose()
    {
      // Clear custodian observable lists ...
      mVertices.ClearAndDispose();
      mAnchors.ClearAndDispose();

      // Dispose children ...
      mPreviewImageAsset.WrappedDispose(
        delegate
        {
          // The callback passed in clears the property through its setter, so the reset goes
          // through Custodians.
          PreviewImageAsset = null;
        });// child which is owned, therefore has to be disposed

      //Proper disposing of feature storage
      mFeatureStorage.WrappedDispose(
        delegate
        {
          FeatureStorage = null;
        });


      // Dispose base (resposible for the rest of the model)
      base.Dispose();
    }

    #endregion
    // -------------------------------------------------------------------------
    #region Validations

    /// <summary>
    /// Gets the location text name from the display name cache, or from DisplayNameOverride.
    /// </summary>
    /// <returns>the validated display name</returns>
    public string ValidateDisplayNameCache()
    {
      // The cache field is passed by ref, so the helper can both read and replace
      // mDisplayNameCache. DisplayNameOverride is passed as its current value.
      return StoryHelper.GetLocationTextName(this, ref mDisplayNameCache, DisplayNameOverride);
    }

    #endregion
    // -------------------------------------------------------------------------
    #region ICSchemaDefiner

    /// <summary>
    /// schema of the class
    /// </summary>
    [TransientModelProperty]
    public override IClassSchema ClassSchema { get { return sClassSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema DisplayNameInterfaceSchema { get { return sDisplayNameInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema CalculatedDisplayNameInterfaceSchema { get { return sCalculatedDisplayNameInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema FeatureStorageInterfaceSchema { get { return sFeatureStorageInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema PreviewImageInterfaceSchema { get { return sPreviewImageInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema PreviewImageViewBoxInterfaceSchema { get { return sPreviewImageViewBoxInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema ModelWithAnchorsInterfaceSchema { get { return sModelWithAnchorsInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema ShapeInterfaceSchema { get { return sShapeInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public override IInterfaceSchema BackgroundColorInterfaceSchema { get { return sBackgroundColorInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public override IInterfaceSchema DiagramItemInterfaceSchema { get { return sDiagramItemInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public override IInterfaceSchema ShortIdInterfaceSchema { get { return sShortIdInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema OptTechnicalNameInterfaceSchema { get { return sOptTechnicalNameInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema VisibilityInterfaceSchema { get { return sVisibilityInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema TransformInterfaceSchema { get { return sTransformInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema OutlineInterfaceSchema { get { return sOutlineInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema SelectabilityInterfaceSchema { get { return sSelectabilityInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema LocationTextInterfaceSchema { get { return sLocationTextInterfaceSchema; } }
    /// <summary>
    /// schema of the interface
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema ModelWithDropShadowInterfaceSchema { get { return sModelWithDropShadowInterfaceSchema; } }
    /// <summary>
    /// type info of
    /// </summary>
    [TransientModelProperty]
    public override TypeInfo TypeInfo { get { return sTypeInfo; } }
    /// <summary>
    /// type info of
    /// </summary>
    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

    // Schema slots are static and shared by every instance. The getters above return them as they
    // are, so each one reads null until it is filled.
    private static IClassSchema sClassSchema = null;
    private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
    private static IInterfaceSchema sCalculatedDisplayNameInterfaceSchema = null;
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
    private static IInterfaceSchema sLocationTextInterfaceSchema = null;
    private static IInterfaceSchema sModelWithDropShadowInterfaceSchema = null;
    // Resolved once, when the type is initialized, and returned by both TypeInfo and
    // StaticTypeInfo.
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(ZenreLio.Worlds.LocationText));

    #endregion
    // -------------------------------------------------------------------------
    #region Customization

    #region DisplayName
   /// <summary>
    /// Invalidates DisplayName cache based on the assumption "The display name is just a mirror of text refs/strings on the model.""
    /// </summary>
    public void InvalidateDisplayNameCache()
    {
      // Only clears the field. The next DisplayName read rebuilds it, because the getter falls
      // back to UpdateDisplayNameCache when the cache is null.
      mDisplayNameCache = null;
    }

    /// <summary>
    /// Updates the DisplayName cache based on the current field contents. Does not write to the model.
    /// </summary>
    /// <returns>The updated model name.</returns>
    public string UpdateDisplayNameCache()
    {
      // A null location text is treated as an empty string.
      string lDisplayName = LocationHelper.GetLocationText(this) ?? string.Empty;
      if (!string.IsNullOrEmpty(lDisplayName))
      {
        // Empty text is never cached. It leaves the cache null, so the next DisplayName read calls
        // this method again, and no change is raised.
        mDisplayNameCache = lDisplayName;

        // Notify if display name cache was updated
        RaisePropertyChanged("DisplayName", false);
      }
      // The computed text is returned even when it was not cached.
      return lDisplayName;
    } 
    #endregion
    #endregion
  }
}
