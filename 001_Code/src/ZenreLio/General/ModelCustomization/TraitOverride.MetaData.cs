/*
 * Defines the TraitOverrideMetaData model, which pairs a property name with a dictionary of meta
 * data keyed by MetaDataTypes. CTraitOverrideMetaData looks up its schema entries. The constructor
 * creates the dictionary bound to this model and the MetaData name. Both properties are written
 * through the custodian with the UndoRedoEnabled flag. Dispose clears and disposes the dictionary
 * in custodian mode before base disposal.
 */
namespace ZenreLio.General.ModelCustomization;

using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;
using System;
using ZenreLio.General.ModelCustomization.Tools;

public class CTraitOverrideMetaData
{
  public const string PropertyNameProperty = "PropertyName";
  public const string MetaDataProperty = "MetaData";

  public static PropertySchema GetProperty(BaseModel aModel, Properties aProperty)
  {
    ICTraitOverrideMetaData model = aModel as ICTraitOverrideMetaData;
    // Returns null when the model does not implement ICTraitOverrideMetaData; otherwise the enum
    // value is the schema index, so PropertyName reads slot 1 and MetaData reads slot 2.
    return model == null ? null : (PropertySchema)model.TraitOverrideMetaDataInterfaceSchema.Properties[(int)aProperty];
  }

  public enum Properties
  {
    PropertyName = 1,
    MetaData = 2,
  }
}

[ClassId(47)]
[Version(3)]
public class TraitOverrideMetaData : BusinessModel, ITraitOverrideMetaData, ICTraitOverrideMetaData
{
  private CustodianObservableDictionary<MetaDataTypes, object> mMetaData;
  private string mPropertyName = string.Empty;

  public TraitOverrideMetaData()
  {
    // The dictionary is bound to this owner and the MetaData property name at construction, so the
    // field is not null once a new instance is built.
    this.mMetaData = new CustodianObservableDictionary<MetaDataTypes, object>(this, CTraitOverrideMetaData.MetaDataProperty);
  }

	public string PropertyName
  {
    get
    {
      return this.mPropertyName;
    }
    set
    {
      Custodians.Instance.SettingValue<string>(this, CTraitOverrideMetaData.PropertyNameProperty, this.mPropertyName, value, aVal => this.mPropertyName = aVal, CustodianPropertyFlag.UndoRedoEnabled);
    }
  }

  /// <summary>
  /// The dictionary flags, the tracking of ModelReference&lt;ModelTemplate&gt; entries and the
  /// attached custodian all apply to this one property.
  /// </summary>
  [DictCustodianFlags(CustodianDictionaryFlag.ProtectModel | CustodianDictionaryFlag.MaintainAssociateSet | CustodianDictionaryFlag.TrackReferences | CustodianDictionaryFlag.RemoveReferenceTrackingGateways)]
  [ModelDependencyReferenceableTypesConstraint]
  [TrackedModelReference((int)CTraitOverrideMetaData.Properties.MetaData, TrackedType = typeof(ModelReference<ModelTemplate>))]
  [AttachedCustodian(typeof (TraitOverrideValueModelCustodian))]
  public CustodianObservableDictionary<MetaDataTypes, object> MetaData
  {
    get
    {
      return this.mMetaData;
    }
    set
    {
      Custodians.Instance.SettingValue<CustodianObservableDictionary<MetaDataTypes, object>>(this, CTraitOverrideMetaData.MetaDataProperty, this.mMetaData, value, aVal => this.mMetaData = aVal, CustodianPropertyFlag.UndoRedoEnabled);
    }
  }

  public override void Dispose()
  {
    // The dictionary is emptied and its entries disposed inside DoInCustodianMode, and this
    // finishes before base.Dispose runs.
    this.DoInCustodianMode(mdl => this.mMetaData.ClearAndDispose());
    base.Dispose();
  }

  [TransientModelProperty]
  public override Elravo.ModelFramework.Schema.IClassSchema ClassSchema
  {
    get
    {
			return sClassSchema;
    }
  }
  [TransientModelProperty]
  public ModelFramework.Schema.IInterfaceSchema TraitOverrideMetaDataInterfaceSchema
  {
    get
    {
			return sTraitOverrideMetaDataInterfaceSchema;
    }
  }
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

	private static IClassSchema sClassSchema = null;
	private static IInterfaceSchema sTraitOverrideMetaDataInterfaceSchema = null;
  private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(TraitOverrideMetaData));

  /// <summary>
  /// The flag values combine bitwise: Value 1 and Overrideability 2 give UserDefineable 3, while
  /// ValidatorTypes 4 is not part of that combination.
  /// </summary>
  [Flags]
  public enum MetaDataTypes
  {
    None = 0,
    Value = 1,
    Overrideability = 2,
    ValidatorTypes = 4,
    UserDefineable = Value | Overrideability,
  }
}
