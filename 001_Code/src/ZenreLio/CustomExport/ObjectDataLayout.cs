using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
  /// <summary>
  /// Class with the following IDL code:
  /// [ClassId(175)]
  /// [ApiExposedProperty("ObjectDataLayout")]
  /// class ObjectDataLayout : 
  ///    BusinessModel, ICTypeSelection, ICTypeLayouts, ICObjectDataLayout
  /// {
  ///   collection TypeLayout TypeLayouts [ReadOnly = true];
  ///   bool UseObjectTypeInheritance = true;
  /// }
  /// </summary>
  [ClassId(175)]
  [ApiExposedProperty("ObjectDataLayout")]
  public class ObjectDataLayout : BusinessModel, IObjectDataLayout
  {
    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public ObjectDataLayout()
      : base()
    {
      // Both collections are created here with this instance as owner and the same property name
      // the setters pass to the custodian. Dispose relies on them being non-null.
      mTypeLayouts = new CustodianObservableModelList<TypeLayout>( this, "TypeLayouts" );
      mTypeSelection = new CustodianObservableDictionary<ulong, byte>( this, "TypeSelection" );
    }

    /// <summary>
    /// Disposes this instance and all children.
    /// You must overwrite this method, always call the base, but never call this explicit.
    /// Instead the factory uses this method in an appropriate situation to dispose all content.
    /// </summary>
    /// <seealso cref="Elravo.ModelFramework.ModelFactory.Dispose"/>
    public override void Dispose()
    {
      // The child collections are cleared and disposed before base.Dispose, while this instance is
      // still intact.
      mTypeLayouts.ClearAndDispose();
      mTypeSelection.ClearAndDispose();
      base.Dispose();
    }

    #endregion

    #region Interface stuff

    /// <summary>
    /// These static schemas start as null and are returned unchanged by the instance properties
    /// below, so those getters yield null until something assigns them.
    /// </summary>
    private static IInterfaceSchema sTypeLayoutsInterfaceSchema = null;
    private static IInterfaceSchema sTypeSelectionInterfaceSchema = null;
    private static IInterfaceSchema sObjectDataLayoutInterfaceSchema = null;

    /// <summary>
    /// Gets the internal static interface schema of ICTypeLayouts.
    /// You can use this static property to get the interface schema for the interface ICTypeLayouts even if you don't have an instance of an object at hand.
    /// You still can use the TypeLayoutsInterfaceSchema property (non-static) to get the interface schema of a specific object instance.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema TypeLayoutsInterfaceSchema { get { return sTypeLayoutsInterfaceSchema; } }

    /// <summary>
    /// Gets the internal static interface schema of ICTypeSelection.
    /// You can use this static property to get the interface schema for the interface ICTypeSelection even if you don't have an instance of an object at hand.
    /// You still can use the TypeSelectionInterfaceSchema property (non-static) to get the interface schema of a specific object instance.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema TypeSelectionInterfaceSchema { get { return sTypeSelectionInterfaceSchema; } }

    /// <summary>
    /// Gets the internal static interface schema of ICObjectDataLayout.
    /// You can use this static property to get the interface schema for the interface ICObjectDataLayout even if you don't have an instance of an object at hand.
    /// You still can use the ObjectDataLayoutInterfaceSchema property (non-static) to get the interface schema of a specific object instance.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema ObjectDataLayoutInterfaceSchema { get { return sObjectDataLayoutInterfaceSchema; } }

    #endregion

    #region Static Class schema stuff

    /// <summary>
    /// The instance ClassSchema property returns this shared field, so every ObjectDataLayout
    /// reports the same schema, which is null until assigned.
    /// </summary>
    private static IClassSchema sClassSchema = null;

    /// <summary>
    /// Gets the static class schema for this object.
    /// You can use this static property to get the class schema for this type of object even if you don't have an instance of an object at hand.
    /// You still can use the ClassSchema property to get the class schema of a specific instance.
    /// </summary>
    [TransientModelProperty]
    public override IClassSchema ClassSchema { get { return sClassSchema; } }

    #endregion

    #region TypeInfo stuff

    /// <summary>
    /// The type info is resolved once for the type during static initialisation and is shared by
    /// all instances through both TypeInfo and StaticTypeInfo.
    /// </summary>
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo( typeof( ObjectDataLayout ) );

    /// <summary>
    /// Gets the type info object for this object.
    /// </summary>
    [TransientModelProperty]
    public override TypeInfo TypeInfo { get { return sTypeInfo; } }

    /// <summary>
    /// Gets the type info object for this object.
    /// </summary>
    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo { get { return sTypeInfo; } }

    #endregion

    #region Public Properties

    /// <summary>
    /// The property is exposed to the API as read-only, but the public setter still lets model code
    /// replace the whole list.
    /// </summary>
    [ApiExposedProperty( ReadOnly = true )]
    public CustodianObservableModelList<TypeLayout> TypeLayouts
    {
      get
      {
        return mTypeLayouts;
      }

      set
      {
        // The swap goes through the custodian, which gets the old list, the new list and a
        // callback that assigns the field, so the field never changes directly. Collection-valued
        // properties pass SuppressObserverNotification.
        Custodians.Instance.SettingValue( this, "TypeLayouts", mTypeLayouts, value, aVal => mTypeLayouts = aVal,
          CustodianPropertyFlag.SuppressObserverNotification );
      }
    }

    public bool UseObjectTypeInheritance
    {
      get
      {
        return mUseObjectTypeInheritance;
      }

      set
      {
        // The current value is passed as the old value, and the field changes only inside the
        // callback.
        Custodians.Instance.SettingValue( this, "UseObjectTypeInheritance", UseObjectTypeInheritance, value, aVal => mUseObjectTypeInheritance = aVal );
      }
    }

    /// <summary>
    /// This maps ulong keys to byte values and is exposed read-only to the API, like TypeLayouts.
    /// </summary>
    [ApiExposedProperty( ReadOnly = true )]
    public CustodianObservableDictionary<ulong, byte> TypeSelection
    {
      get
      {
        return mTypeSelection;
      }

      set
      {
        Custodians.Instance.SettingValue( this, "TypeSelection", mTypeSelection, value, aVal => mTypeSelection = aVal,
          CustodianPropertyFlag.SuppressObserverNotification );
      }
    }

    #endregion

    #region Public Fields


    #endregion

    #region Private Properties

    #endregion

    #region Private Fields

    private CustodianObservableModelList<TypeLayout> mTypeLayouts;

    /// <summary>
    /// The default is true, matching the default in the IDL above.
    /// </summary>
    private bool mUseObjectTypeInheritance = true;
    private CustodianObservableDictionary<ulong, byte> mTypeSelection;
    #endregion
  }
}
