using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;

namespace ZenreLio.CustomExport
{
  /// <summary>
  /// Class with the following IDL Code:
  /// [ClassId(176)]
  /// [ApiExposedProperty("RuleSetPackage")]
  /// [ParentCollection("Packages")]
  /// class Package : BusinessModel, ICDisplayName, ICLocalizedStrings, ICTypeSelection, ICPackageModel
  /// {
  ///   string DisplayName reference;
  ///   string Description reference;
  ///   bool Enabled = true;
  ///   int SortOrder = -1;
  ///   encoded collection SelectionData TypeSelection;
  ///   encoded collection SelectionData ObjectSelection;
  ///   byte[] LocalizedStrings;
  /// }
  /// </summary>
  [ClassId(176)]
  [ApiExposedProperty("RuleSetPackage")]
  [ParentCollection( "Packages" )]
  public class Package : BusinessModel, IPackage
  {
    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public Package()
      : base()
    {
      // All three collections are created with this instance as owner and the property name used
      // by their setters, so the getters never return null on a new instance.
      mLocalizedStrings = new CustodianObservableModelDictionary<string, ElravoMultiLanguageText>( this, "LocalizedStrings" );
      mObjectSelection = new CustodianObservableDictionary<ulong, byte>( this, "ObjectSelection" );
      mTypeSelection = new CustodianObservableDictionary<ulong, byte>( this, "TypeSelection" );
      // These defaults match the IDL. Enabled starts as true, and SortOrder starts as -1 rather
      // than 0.
      mEnabled = true;
      mSortOrder = -1;
    }

    /// <summary>
    /// Disposes this instance and all children.
    /// You must overwrite this method, always call the base, but never call this explicit.
    /// Instead the factory uses this method in an appropriate situation to dispose all content.
    /// </summary>
    /// <seealso cref="Elravo.ModelFramework.ModelFactory.Dispose"/>
    public override void Dispose()
    {
      // The listed collections are cleared and disposed before base.Dispose runs.
      mTypeSelection.ClearAndDispose();
      mLocalizedStrings.ClearAndDispose();
      base.Dispose();
    }

    #endregion

    #region Interface stuff

    /// <summary>
    /// The four static schemas start as null, and the instance getters below return them unchanged.
    /// </summary>
    private static IInterfaceSchema sPackageModelInterfaceSchema = null;
    private static IInterfaceSchema sTypeSelectionInterfaceSchema = null;
    private static IInterfaceSchema sLocalizedStringsInterfaceSchema = null;
    private static IInterfaceSchema sDisplayNameInterfaceSchema = null;

    /// <summary>
    /// Gets the internal static interface schema of ICPackageModel.
    /// You can use this static property to get the interface schema for the interface ICPackageModel even if you don't have an instance of an object at hand.
    /// You still can use the PackageModelInterfaceSchema property (non-static) to get the interface schema of a specific object instance.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema PackageModelInterfaceSchema { get { return sPackageModelInterfaceSchema; } }

    /// <summary>
    /// Gets the internal static interface schema of ICTypeSelection.
    /// You can use this static property to get the interface schema for the interface ICTypeSelection even if you don't have an instance of an object at hand.
    /// You still can use the TypeSelectionInterfaceSchema property (non-static) to get the interface schema of a specific object instance.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema TypeSelectionInterfaceSchema { get { return sTypeSelectionInterfaceSchema; } }

    /// <summary>
    /// Gets the internal static interface schema of ICLocalizedStrings.
    /// You can use this static property to get the interface schema for the interface ICLocalizedStrings even if you don't have an instance of an object at hand.
    /// You still can use the LocalizedStringsInterfaceSchema property (non-static) to get the interface schema of a specific object instance.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema LocalizedStringsInterfaceSchema { get { return sLocalizedStringsInterfaceSchema; } }

    /// <summary>
    /// Gets the internal static interface schema of ICDisplayName.
    /// You can use this static property to get the interface schema for the interface ICDisplayName even if you don't have an instance of an object at hand.
    /// You still can use the DisplayNameInterfaceSchema property (non-static) to get the interface schema of a specific object instance.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema DisplayNameInterfaceSchema { get { return sDisplayNameInterfaceSchema; } }

    #endregion

    #region Static Class schema stuff

    /// <summary>
    /// This is shared by every Package and stays null until assigned.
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
    /// The type info is resolved once per type and shared by all Package instances.
    /// </summary>
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo( typeof( Package ) );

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

    public CustodianObservableDictionary<ulong, byte> TypeSelection
    {
      get
      {
        return mTypeSelection;
      }

      set
      {
        // Replacing the dictionary goes through the custodian with SuppressObserverNotification,
        // and the field changes only in the callback.
        Custodians.Instance.SettingValue( this, "TypeSelection", mTypeSelection, value, aVal => mTypeSelection = aVal,
          CustodianPropertyFlag.SuppressObserverNotification );
      }
    }

    public CustodianObservableDictionary<ulong, byte> ObjectSelection
    {
      get
      {
        return mObjectSelection;
      }

      set
      {
        // This follows the same pattern as TypeSelection and uses the property name
        // "ObjectSelection" given to the collection in the constructor.
        Custodians.Instance.SettingValue( this, "ObjectSelection", mObjectSelection, value, aVal => mObjectSelection = aVal,
          CustodianPropertyFlag.SuppressObserverNotification );
      }
    }

    /// <summary>
    /// Display Name
    /// </summary>
    [LocalizedStringModelProperty]
    [ApiExposedProperty( ReadOnly = true )]
    public override string DisplayName
    {
      get
      {
        // DisplayName has no backing field. It is read through LocalizationHelper under the key
        // "DisplayName", and that key must match the one used by the setter.
        return LocalizationHelper.Instance.GetText( this, "DisplayName" );
      }

      set
      {
        // The old value handed to the custodian is the current localized text. The new text is
        // written through LocalizationHelper rather than into a field.
        Custodians.Instance.SettingValue( this, "DisplayName", DisplayName, value,
          aVal => LocalizationHelper.Instance.SetText( this, "DisplayName", aVal ) );
      }
    }

    /// <summary>
    /// Description
    /// </summary>
    [LocalizedStringModelProperty]
    [ApiExposedProperty( ReadOnly = true )]
    public string Description
    {
      get
      {
        // Description is stored the same way as DisplayName, under the key "Description".
        return LocalizationHelper.Instance.GetText( this, "Description" );
      }

      set
      {
        Custodians.Instance.SettingValue( this, "Description", Description, value,
          aVal => LocalizationHelper.Instance.SetText( this, "Description", aVal ) );
      }
    }

    [ApiExposedProperty( ReadOnly = true )]
    public int SortOrder
    {
      get
      {
        return mSortOrder;
      }

      set
      {
        // A value of -1 is the default for a new package.
        Custodians.Instance.SettingValue( this, "SortOrder", SortOrder, value, aVal => mSortOrder = aVal );
      }
    }

    [ApiExposedProperty( ReadOnly = true )]
    public bool Enabled
    {
      get
      {
        return mEnabled;
      }

      set
      {
        // The custodian receives the current value and assigns the field through the callback.
        Custodians.Instance.SettingValue( this, "Enabled", Enabled, value, aVal => mEnabled = aVal );
      }
    }

    /// <summary>
    /// All localized strings
    /// </summary>
    public CustodianObservableModelDictionary<string, ElravoMultiLanguageText> LocalizedStrings
    {
      get
      {
        return mLocalizedStrings;
      }

      set
      {
        // Unlike the other collection setters here, this one passes no
        // SuppressObserverNotification flag.
        Custodians.Instance.SettingValue( this, "LocalizedStrings", mLocalizedStrings, value, aVal => mLocalizedStrings = aVal );
      }
    }

    #endregion

    #region Public Fields

    #endregion

    #region Private Properties

    #endregion

    #region Private Fields

    private CustodianObservableDictionary<ulong, byte> mTypeSelection;
    private CustodianObservableDictionary<ulong, byte> mObjectSelection;
    private bool mEnabled;
    private CustodianObservableModelDictionary<string, ElravoMultiLanguageText> mLocalizedStrings;
    private int mSortOrder;
    
    #endregion
  }
}
