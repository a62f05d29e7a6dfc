using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;
using Elravo.ModelFramework.Exceptions;
using Elravo.ModelFramework.Expressions;
using Elravo.ModelFramework.Expressions.Strings;
using Elravo.ModelFramework.InteractionTools;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.ModelLoading;
using Elravo.ModelFramework.Partitions;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Settings;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.XmlImporter;
using Elravo.ModelFramework.XmlImporter.Utils;
using Elravo.ModelFramework.XmlImporter.XmlImportHandlerArgs;
using Elravo.ModelFramework.Xml;
using Elravo.ModelFramework.Xml.Sequences;
using ZenreLio.General.ModelCustomization;
using ZenreLio.General.ModelCustomization.Tools;
using Elravo.Tools.StaticUtils;
using Elravo.UTF.Numerics;
using ZalreZo.StaticUtils;

namespace ZenreLio.General.ModelCustomization
{
  /// <summary>
  /// Instances of FeatureBlueprint can be used as features for ModelTemplates. They are toplevel models.
  /// </summary>
  [ClassId((ushort)32)]
  public class FeatureBlueprint : FeatureBase, ZenreLio.General.ModelCustomization.IFeatureBlueprint, global::Elravo.ModelFramework.Localization.ICLocalizedStrings
  {
    /// <inheritdoc cref="DisplayName" /> 
    [LocalizedStringModelProperty()]
    public override string DisplayName
    {
      get
      {
        // No backing field; the text is always read through LocalizationHelper, so the result
        // follows the current localization state.
        return global::Elravo.ModelFramework.Utils.LocalizationHelper.Instance.GetText(this, "DisplayName");
      }
      set
      {
        // The text changes only inside the lambda the custodian runs; the previous value handed
        // over is base.DisplayName.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayName", base.DisplayName, value, (aVal) =>
        {
          global::Elravo.ModelFramework.Utils.LocalizationHelper.Instance.SetText(this, "DisplayName", aVal);
        });
      }
    }

    /// <summary>
    /// Storage variable for FeatureType (type FeatureBlueprint.FeatureTypes)
    /// </summary>
    private FeatureBlueprint.FeatureTypes mFeatureType;

    /// <summary>
    /// Defines how the feature behaves. Editor only feature.
    /// </summary>
    public FeatureBlueprint.FeatureTypes FeatureType
    {
      get
      {
        return this.mFeatureType;
      }
      set
      {
        // FeatureType, ShortId and TraitPositions are the setters here that pass
        // NewDataBasePropertyIteration; keep the flag if this setter is rewritten.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "FeatureType", this.mFeatureType, value, (aVal) =>
        {
          this.mFeatureType = aVal;
        }, CustodianPropertyFlag.NewDataBasePropertyIteration);
      }
    }

    /// <summary>
    /// Storage variable for TechnicalName (type System.String)
    /// </summary>
    private string mTechnicalName = string.Empty;

    /// <summary>
    /// The technical name is unique per model type. There can be a template Foo and a flow object Foo, but no two things of the same type can have the name Foo. The technical name is exposed via api and unfortunately immutable after creation.
    /// </summary>
    public string TechnicalName
    {
      get
      {
        return this.mTechnicalName;
      }
      set
      {
        // This setter checks neither uniqueness per model type nor whether a name was already
        // assigned, so callers have to keep both rules.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "TechnicalName", this.mTechnicalName, value, (aVal) =>
        {
          this.mTechnicalName = aVal;
        });
      }
    }

    /// <summary>
    /// Storage variable for BackgroundColor (type Elravo.ModelFramework.Types.Color)
    /// </summary>
    private global::Elravo.ModelFramework.Types.Color mBackgroundColor = new global::Elravo.ModelFramework.Types.Color();

    /// <summary>
    /// This color is shown behind some items, such as white notes. Used in stuff like the edit platte header and the property view.
    /// </summary>
    public global::Elravo.ModelFramework.Types.Color BackgroundColor
    {
      get
      {
        return this.mBackgroundColor;
      }
      set
      {
        // Identifies the property by the CBackgroundColor property object rather than by a name
        // string as the other setters do.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, CBackgroundColor.BackgroundColorProperty, this.mBackgroundColor, value, (aVal) =>
        {
          this.mBackgroundColor = aVal;
        });
      }
    }
    /// <inheritdoc cref="Text" /> 
    [LocalizedStringModelProperty()]
    public string Text
    {
      get
      {
        return global::Elravo.ModelFramework.Utils.LocalizationHelper.Instance.GetText(this, "Text");
      }
      set
      {
        // The previous value given to the custodian is the current localized text read through the
        // getter, so every change does one localization lookup first.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "Text", this.Text, value, (aVal) =>
        {
          global::Elravo.ModelFramework.Utils.LocalizationHelper.Instance.SetText(this, "Text", aVal);
        });
      }
    }

    /// <summary>
    /// Storage variable for ExternalId (type System.String)
    /// </summary>
    private string mExternalId = string.Empty;

    /// <summary>
    /// Primary id for importing/exporting. Typically, the primary id is saved in the external entity and used to identify our things.
    /// </summary>
    [ApiExposedProperty()]
    public string ExternalId
    {
      get
      {
        return this.mExternalId;
      }
      set
      {
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ExternalId", this.mExternalId, value, (aVal) =>
        {
          this.mExternalId = aVal;
        });
      }
    }

    /// <summary>
    /// Storage variable for ShortId (type System.UInt32)
    /// </summary>
    private uint mShortId;

    /// <summary>
    /// Generated random number for when only a uint32 id is required.
    /// </summary>
    [ApiExposedProperty()]
    public uint ShortId
    {
      get
      {
        return this.mShortId;
      }
      set
      {
        // Overwriting replaces the random value drawn in the constructor; nothing here checks for
        // clashes with other instances' ShortIds.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ShortId", this.mShortId, value, (aVal) =>
        {
          this.mShortId = aVal;
        }, CustodianPropertyFlag.NewDataBasePropertyIteration);
      }
    }

    /// <summary>
    /// Storage variable for ChildrenInfos (type Elravo.ModelFramework.CustodianObservableDictionary<Elravo.ModelFramework.ModelReference<Elravo.ModelFramework.BusinessModel>, Elravo.ModelFramework.ChildInfo>)
    /// </summary>
    private global::Elravo.ModelFramework.CustodianObservableDictionary<global::Elravo.ModelFramework.ModelReference<BusinessModel>, ChildInfo> mChildrenInfos;

    /// <summary>
    /// The ChildrenInfos setter passes no property flag besides this dictionary flag, unlike
    /// TraitPositions, which carries both.
    /// </summary>
    [DictCustodianFlags(CustodianDictionaryFlag.NewDataBaseDictionaryIteration)]
    public global::Elravo.ModelFramework.CustodianObservableDictionary<global::Elravo.ModelFramework.ModelReference<BusinessModel>, ChildInfo> ChildrenInfos
    {
      get
      {
        return this.mChildrenInfos;
      }
      set
      {
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ChildrenInfos", this.mChildrenInfos, value, (aVal) =>
        {
          this.mChildrenInfos = aVal;
        });
      }
    }

    /// <summary>
    /// Storage variable for Position (type System.Windows.Point)
    /// </summary>
    private global::System.Windows.Point mPosition = new global::System.Windows.Point();

    /// <summary>
    /// Position of this item on the flow graph canvas.
    /// </summary>
    [MutableModelProperty()]
    public System.Windows.Point Position
    {
      get
      {
        return this.mPosition;
      }
      set
      {
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "Position", this.mPosition, value, (aVal) =>
        {
          this.mPosition = aVal;
        });
      }
    }

    /// <summary>
    /// Storage variable for ZIndex (type System.Double)
    /// </summary>
    private double mZIndex = 1.0;

    /// <summary>
    /// Index of this item compared to other flow items at the same position. On the default layer, this will be negative for things like notes, which have a smaller ZIndex than usual widgets.
    /// </summary>
    [MutableModelProperty()]
    public double ZIndex
    {
      get
      {
        return this.mZIndex;
      }
      set
      {
        // Starts at 1.0. No range is enforced, so negative values such as those used for notes are
        // accepted.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ZIndex", this.mZIndex, value, (aVal) =>
        {
          this.mZIndex = aVal;
        });
      }
    }

    /// <summary>
    /// Storage variable for Size (type System.Windows.Size)
    /// </summary>
    private global::System.Windows.Size mSize = new global::System.Windows.Size(0.0, 0.0);

    /// <summary>
    /// Dimensions of the flow graph item. Smaller items display less content.
    /// </summary>
    public System.Windows.Size Size
    {
      get
      {
        return this.mSize;
      }
      set
      {
        // Starts as 0 by 0; the setter stores any size without clamping.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "Size", this.mSize, value, (aVal) =>
        {
          this.mSize = aVal;
        });
      }
    }

    /// <summary>
    /// Storage variable for TraitPositions (type Elravo.ModelFramework.CustodianObservableDictionary<Elravo.ModelFramework.ModelReference<TraitOverride>, System.Windows.Point>)
    /// </summary>
    private global::Elravo.ModelFramework.CustodianObservableDictionary<global::Elravo.ModelFramework.ModelReference<TraitOverride>, global::System.Windows.Point> mTraitPositions;

    /// <summary>
    /// Dictionary containing the positions of the traits displayed on this feature. Note that multiple traits can have the same position since artys might place multiple traits in the same spot (for various reasons).
    /// </summary>
    [DictCustodianFlags(CustodianDictionaryFlag.NewDataBaseDictionaryIteration)]
    public global::Elravo.ModelFramework.CustodianObservableDictionary<global::Elravo.ModelFramework.ModelReference<TraitOverride>, global::System.Windows.Point> TraitPositions
    {
      get
      {
        return this.mTraitPositions;
      }
      set
      {
        // Keys are unique per trait, but points may repeat, so several traits mapping to the same
        // Point is expected.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "TraitPositions", this.mTraitPositions, value, (aVal) =>
        {
          this.mTraitPositions = aVal;
        }, CustodianPropertyFlag.NewDataBasePropertyIteration);
      }
    }

    /// <summary>
    /// Storage variable for LocalizedStrings (type Elravo.ModelFramework.CustodianObservableModelDictionary<System.String, Elravo.ModelFramework.Localization.ElravoMultiLanguageText>)
    /// </summary>
    private global::Elravo.ModelFramework.CustodianObservableModelDictionary<string, global::Elravo.ModelFramework.Localization.ElravoMultiLanguageText> mLocalizedStrings;

    /// <inheritdoc cref="LocalizedStrings" /> 
    public global::Elravo.ModelFramework.CustodianObservableModelDictionary<string, global::Elravo.ModelFramework.Localization.ElravoMultiLanguageText> LocalizedStrings
    {
      get
      {
        return this.mLocalizedStrings;
      }
      set
      {
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "LocalizedStrings", this.mLocalizedStrings, value, (aVal) =>
        {
          this.mLocalizedStrings = aVal;
        });
      }
    }

    /// <summary>
    /// Storage variable for DisplayNameEditState (enum type Elravo.ModelFramework.CDiagramItem.DisplayNameEditStates)
    /// </summary>
    private global::Elravo.ModelFramework.CDiagramItem.DisplayNameEditStates mDisplayNameEditState;

    /// <summary>
    /// Whether we currently use the in-place editor for this diagram item. The in-place editor is used for design time editing of DisplayNames.
    /// </summary>
    [TransientModelProperty()]
    [MutableModelProperty()]
    public global::Elravo.ModelFramework.CDiagramItem.DisplayNameEditStates DisplayNameEditState
    {
      get
      {
        return this.mDisplayNameEditState;
      }
      set
      {
        // Passes the Transient flag, matching the TransientModelProperty attribute on this
        // property.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "DisplayNameEditState", this.mDisplayNameEditState, value, (aVal) =>
        {
          this.mDisplayNameEditState = aVal;
        }, CustodianPropertyFlag.Transient);
        // Tested after the custodian call and against the stored field, not the incoming value, so
        // the reset happens only once the new state has actually been applied.
        if (this.mDisplayNameEditState == global::Elravo.ModelFramework.CDiagramItem.DisplayNameEditStates.Ready)
        {
          // Leaving the in-place editor drops the creation info; assigned as a plain property
          // because UiCreationInfo is not routed through the custodian.
          UiCreationInfo = null;
        }
      }
    }

    /// <inheritdoc cref="UiCreationInfo" /> 
    [MutableModelProperty()]
    [TransientModelProperty()]
    public global::Elravo.ModelFramework.DiagramItemUiCreationInfo UiCreationInfo
    {
      // Plain auto-property: changes bypass the custodian, unlike every other settable property of
      // this class.
      get; set;
    }


    /// <summary>
    /// Constructor.
    /// </summary>
    public FeatureBlueprint()
    {
      // Fresh instances start as Regular, not Invalid, which is the enum's zero default.
      mFeatureType = global::ZenreLio.General.ModelCustomization.FeatureBlueprint.FeatureTypes.Regular;
      // Each new instance draws its own ShortId; fields are written directly, so construction
      // itself is not routed through the custodian.
      mShortId = global::ZalreZo.StaticUtils.HashUtils.GetGuidHash();
      // The name strings passed to the collections must match the names the setters report to the
      // custodian: "ChildrenInfos", "TraitPositions" and "LocalizedStrings".
      mChildrenInfos = new global::Elravo.ModelFramework.CustodianObservableDictionary<global::Elravo.ModelFramework.ModelReference<global::Elravo.ModelFramework.BusinessModel>, global::Elravo.ModelFramework.ChildInfo>(this, "ChildrenInfos");
      mTraitPositions = new global::Elravo.ModelFramework.CustodianObservableDictionary<global::Elravo.ModelFramework.ModelReference<ZenreLio.General.ModelCustomization.TraitOverride>, global::System.Windows.Point>(this, "TraitPositions");
      mLocalizedStrings = new global::Elravo.ModelFramework.CustodianObservableModelDictionary<string, global::Elravo.ModelFramework.Localization.ElravoMultiLanguageText>(this, "LocalizedStrings");
    }

    /// <summary>
    /// Disposes this model.
    /// </summary>
    public override void Dispose()
    {
      // Only the localized strings are cleared and disposed here, and before base.Dispose runs;
      // ChildrenInfos and TraitPositions are left as they are.
      mLocalizedStrings.ClearAndDispose();
      base.Dispose();
    }

    #region Context Dependent Technical Properties

    /// <summary>
    /// Please use this method with care. Since this might lead to problems since the .net type might not represent the schema version.
    /// Returns the class schema of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public override IClassSchema ClassSchema
    {
      get
      {
        // Static and shared by all instances, so it describes the .NET type, not the schema
        // version of a particular loaded model.
        return sClassSchema;
      }
    }

    #endregion

    #region Context Dependent Technical Interface Properties

    /// <summary>
    /// Please use this method with care. Since this might lead to problems since the .net type might not represent the schema version.
    /// Returns the interface schema of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public IInterfaceSchema DisplayNameInterfaceSchema
    {
      get
      {
        return sDisplayNameInterfaceSchema;
      }
    }
    /// <summary>
    /// Please use this method with care. Since this might lead to problems since the .net type might not represent the schema version.
    /// Returns the interface schema of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public IInterfaceSchema BackgroundColorInterfaceSchema
    {
      get
      {
        return sBackgroundColorInterfaceSchema;
      }
    }
    /// <summary>
    /// Please use this method with care. Since this might lead to problems since the .net type might not represent the schema version.
    /// Returns the interface schema of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public IInterfaceSchema DiagramItemInterfaceSchema
    {
      get
      {
        return sDiagramItemInterfaceSchema;
      }
    }
    /// <summary>
    /// Please use this method with care. Since this might lead to problems since the .net type might not represent the schema version.
    /// Returns the interface schema of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public IInterfaceSchema FeatureBlueprintInterfaceSchema
    {
      get
      {
        return sFeatureBlueprintInterfaceSchema;
      }
    }
    /// <summary>
    /// Please use this method with care. Since this might lead to problems since the .net type might not represent the schema version.
    /// Returns the interface schema of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public IInterfaceSchema ShortIdInterfaceSchema
    {
      get
      {
        return sShortIdInterfaceSchema;
      }
    }
    /// <summary>
    /// Please use this method with care. Since this might lead to problems since the .net type might not represent the schema version.
    /// Returns the interface schema of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public IInterfaceSchema UniqueTechnicalNameInterfaceSchema
    {
      get
      {
        return sUniqueTechnicalNameInterfaceSchema;
      }
    }
    /// <summary>
    /// Please use this method with care. Since this might lead to problems since the .net type might not represent the schema version.
    /// Returns the interface schema of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public IInterfaceSchema LocalizedStringsInterfaceSchema
    {
      get
      {
        return sLocalizedStringsInterfaceSchema;
      }
    }

    #endregion

    #region Context Dependent Static Properties

    /// <summary>
    /// Please use this method with care. Since this might lead to problems since the .net type might not represent the schema version.
    /// Returns the type info of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public override TypeInfo TypeInfo
    {
      get
      {
        return sTypeInfo;
      }
    }

    /// <summary>
    /// Returns the type info of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public new static TypeInfo StaticTypeInfo
    {
      get
      {
        // Hides the base class's static member; returns the same shared sTypeInfo as the TypeInfo
        // instance property.
        return sTypeInfo;
      }
    }

    #endregion

    #region Context Independent Static Properties

    /// <summary>
    /// Class
    /// </summary>
    private static IClassSchema sClassSchema = null;
    /// <summary>
    /// Interface
    /// </summary>
    private static IInterfaceSchema sDisplayNameInterfaceSchema = null;
    /// <summary>
    /// Interface
    /// </summary>
    private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;
    /// <summary>
    /// Interface
    /// </summary>
    private static IInterfaceSchema sDiagramItemInterfaceSchema = null;
    /// <summary>
    /// Interface
    /// </summary>
    private static IInterfaceSchema sFeatureBlueprintInterfaceSchema = null;
    /// <summary>
    /// Interface
    /// </summary>
    private static IInterfaceSchema sShortIdInterfaceSchema = null;
    /// <summary>
    /// Interface
    /// </summary>
    private static IInterfaceSchema sUniqueTechnicalNameInterfaceSchema = null;
    /// <summary>
    /// Interface
    /// </summary>
    private static IInterfaceSchema sLocalizedStringsInterfaceSchema = null;
    /// <summary>
    /// Stores a link to information about the type of the corresponding .net type itand its properties.
    /// </summary>
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(FeatureBlueprint));

    #endregion

    /// <summary>
    /// Enumeration which describes the type of the feature
    /// </summary>
    public enum FeatureTypes
    {
      /// <summary>
      /// Values are explicit; changing one changes the meaning of any FeatureType already stored as
      /// a number. Invalid is 0, so default(FeatureTypes) is Invalid.
      /// </summary>
      Invalid = 0,
      Regular = 1,
      Virtual = 2,
      Legacy = 3,
    }

  }
}
