using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;
using ZenreLio.General.ModelCustomization;

namespace ZenreLio.Entities
{
  /// <summary>
  /// User folder for entities.
  /// </summary>
  [Version(3)]
  [HasOptTechnicalName("Ufo")]
  [ClassId(23)]
  public sealed class ActorsUserFolder : UserFolder, IModelWithFeatureStorage
  {
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(ActorsUserFolder));
    private static IClassSchema sClassSchema;
    private static IInterfaceSchema sFeatureStorageInterfaceSchema;

    private FeatureStorage mFeatureStorage;

    public override void Dispose()
    {
      mFeatureStorage.WrappedDispose(() => FeatureStorage = null);
      base.Dispose();
    }

    public FeatureStorage FeatureStorage
    {
      get { return mFeatureStorage; }
      set { Custodians.Instance.SettingValue(this, "FeatureStorage", mFeatureStorage, value, aVal => mFeatureStorage = aVal, CustodianPropertyFlag.NoReadOnlyCheck); }
    }

    [TransientModelProperty]
    public override IClassSchema ClassSchema { get { return sClassSchema; } }

    [TransientModelProperty]
    public override TypeInfo TypeInfo { get { return sTypeInfo; } }

    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

    [TransientModelProperty]
    public IInterfaceSchema FeatureStorageInterfaceSchema { get { return sFeatureStorageInterfaceSchema; } }
  }
}
