using System;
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
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.XmlImporter;
using Elravo.ModelFramework.XmlImporter.Utils;
using Elravo.ModelFramework.XmlImporter.XmlImportHandlerArgs;
using Elravo.ModelFramework.Xml;
using Elravo.ModelFramework.Xml.Sequences;
using ZenreLio.General.ModelCustomization.Tools;

namespace ZenreLio.General.ModelCustomization
{
  /// <summary>
  /// Holds information about the original model a specific feature comes from, the last known technical name of this model, as well as all current overrides. FeatureStorages only exist for feature overrides or custom features.
  /// </summary>
  [ClassId((ushort)96)]
  public class FeatureStorage : BusinessModel,ZenreLio.General.ModelCustomization.IFeatureStorageModel
  {
    /// <summary>
    /// Storage variable for OriginTemplate (type Elravo.ModelFramework.ModelReference<ZenreLio.General.ModelCustomization.ModelTemplate>)
    /// </summary>
    private global::Elravo.ModelFramework.ModelReference<ZenreLio.General.ModelCustomization.ModelTemplate> mOriginTemplate = new global::Elravo.ModelFramework.ModelReference<ZenreLio.General.ModelCustomization.ModelTemplate>();

    /// <summary>
    /// A reference to the original model.
    /// </summary>
    [global::Elravo.ModelFramework.ReferencingCache.TrackedModelReference(1)]
    public global::Elravo.ModelFramework.ModelReference<ZenreLio.General.ModelCustomization.ModelTemplate> OriginTemplate
    {
      get
      {
        return this.mOriginTemplate;
      }
      set
      {
        // The field is written only inside this callback, so the custodian decides whether and
        // when the change applies; the name string must equal OriginTemplateProperty.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "OriginTemplate", this.mOriginTemplate, value, (aVal) =>
        {
          this.mOriginTemplate = aVal;
        }, CustodianPropertyFlag.NewDataBasePropertyIteration);
      }
    }

    /// <summary>
    /// Storage variable for CachedOriginTemplateTechnicalName (type System.String)
    /// </summary>
    private string mCachedOriginTemplateTechnicalName = string.Empty;

    /// <summary>
    /// Stored TechnicalName of the original feature.
    /// </summary>
    public string CachedOriginTemplateTechnicalName
    {
      get
      {
        return this.mCachedOriginTemplateTechnicalName;
      }
      set
      {
        // The name string must equal CachedOriginTemplateTechnicalNameProperty; the empty-string
        // default stays until a set reaches the callback.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "CachedOriginTemplateTechnicalName", this.mCachedOriginTemplateTechnicalName, value, (aVal) =>
        {
          this.mCachedOriginTemplateTechnicalName = aVal;
        }, CustodianPropertyFlag.NewDataBasePropertyIteration);
      }
    }

    /// <summary>
    /// Storage variable for ValueOverrides (type Elravo.ModelFramework.CustodianObservableDictionary<Elravo.ModelFramework.ModelReference<ZenreLio.General.ModelCustomization.TraitOverride>, System.Object>)
    /// </summary>
    private global::Elravo.ModelFramework.CustodianObservableDictionary<global::Elravo.ModelFramework.ModelReference<ZenreLio.General.ModelCustomization.TraitOverride>, object> mValueOverrides;

    /// <summary>
    /// A dictionary containing overrides of traits with new values.
    /// </summary>
    [DictCustodianFlags(CustodianDictionaryFlag.NewDataBaseDictionaryIteration | CustodianDictionaryFlag.NewDataBaseInterestingKey)]
    [ModelDependencyReferenceableTypesConstraint()]
    [AttachedCustodian(typeof(TraitOverrideValueModelCustodian))]
    [global::Elravo.ModelFramework.ReferencingCache.TrackedModelReference(2, TrackedType = typeof(ModelReference<ModelTemplate>))]
    public global::Elravo.ModelFramework.CustodianObservableDictionary<global::Elravo.ModelFramework.ModelReference<ZenreLio.General.ModelCustomization.TraitOverride>, object> ValueOverrides
    {
      get
      {
        return this.mValueOverrides;
      }
      set
      {
        // Replacing the whole dictionary goes through the custodian as well; the name must equal
        // ValueOverridesProperty.
        global::Elravo.ModelFramework.Custodian.Custodians.Instance.SettingValue(this, "ValueOverrides", this.mValueOverrides, value, (aVal) =>
        {
          this.mValueOverrides = aVal;
        }, CustodianPropertyFlag.NewDataBasePropertyIteration);
      }
    }


    /// <summary>
    /// Constructor.
    /// </summary>
    public FeatureStorage()
    {
      // Created directly on the field rather than through the setter, bound to this model under
      // the same name as the ValueOverrides property.
      mValueOverrides = new CustodianObservableDictionary<ModelReference<TraitOverride>, object>(this, "ValueOverrides");
      // Replaces the initializer's empty reference through the setter in custodian mode, so the
      // initial value passes through the custodian rather than only the field.
      ExtensionMethods.DoInCustodianMode(this, mdl => mdl.OriginTemplate = new ModelReference<ModelTemplate>());
    }

    /// <summary>
    /// Disposes this model.
    /// </summary>
    public override void Dispose()
    {
      // Repeated Dispose calls return here without touching the properties again.
      if (mDisposed)
      {
        return;
      }
      // The reference is reset and the overrides cleared before base.Dispose runs, and both go
      // through custodian mode like the constructor.
      ExtensionMethods.DoInCustodianMode(this, mdl => mdl.OriginTemplate = new ModelReference<ModelTemplate>());
      ExtensionMethods.DoInCustodianMode(this, mdl => mValueOverrides.ClearAndDispose());
      base.Dispose();
    }

    #region Context Dependent Static Properties

    /// <summary>
    /// Please use this method with care. Since this might lead to problems since the .net type might not represent the schema version.
    /// Returns the type info of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public override global::Elravo.Tools.StaticUtils.TypeInfo TypeInfo
    {
      get
      {
        // Same per-type value as StaticTypeInfo; it describes the .net type, which need not match
        // the loaded schema version.
        return sTypeInfo;
      }
    }

    /// <summary>
    /// Returns the type info of the corresponding .net type.
    /// </summary>
    [TransientModelProperty()]
    public new static global::Elravo.Tools.StaticUtils.TypeInfo StaticTypeInfo
    {
      get
      {
        return sTypeInfo;
      }
    }

    #endregion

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
    public IInterfaceSchema FeatureStorageModelInterfaceSchema
    {
      get
      {
        // Static, so every instance returns the same interface schema.
        return sFeatureStorageModelInterfaceSchema;
      }
    }

    #endregion

    #region Context Independent Static Properties

    /// <summary>
    /// Stores a link to information about the type of the corresponding .net type itand its properties.
    /// </summary>
    private static readonly global::Elravo.Tools.StaticUtils.TypeInfo sTypeInfo = global::Elravo.Tools.StaticUtils.TypeInfoManager.GetTypeInfo(typeof(FeatureStorage));

    /// <summary>
    /// Class
    /// </summary>
    private static IClassSchema sClassSchema = null;
    /// <summary>
    /// Interface
    /// </summary>
    private static IInterfaceSchema sFeatureStorageModelInterfaceSchema = null;
    #endregion

  }
}
