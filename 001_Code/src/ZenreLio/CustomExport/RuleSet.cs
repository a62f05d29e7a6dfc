using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;
using System.Collections.Generic;

namespace ZenreLio.CustomExport
{
  /// <summary>
  /// Class with the following IDL code:
  /// [ClassId(174)]
  /// [ApiExposedProperty("RuleSet")]
  /// class RuleSet : BusinessModel, ICRuleSetModel, ICPackages
  /// {
  ///   string DisplayName reference;
  ///   byte[] LocalizedStrings;
  ///   collection Package Packages;
  ///   reference ObjectDataLayout DataLayout;
  ///   bool UseInheritance "Indicates whether the object data layout uses inheritance for objects";
  /// }
  /// </summary>
  [ClassId(174)]
  [ApiExposedProperty("RuleSet")]
  public class RuleSet : BusinessModel, IRuleSet
  {
    #region Enums

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public RuleSet()
      : base()
    {
      // Both collections are created with this instance as owner. The name "Packages" matches the
      // ParentCollection attribute on Package.
      mLocalizedStrings = new CustodianObservableModelDictionary<string, ElravoMultiLanguageText>( this, "LocalizedStrings" );
      mPackages = new CustodianObservableModelList<Package>( this, "Packages" );
    }

    /// <summary>
    /// Disposes this instance and all children.
    /// You must overwrite this method, always call the base, but never call this explicit.
    /// Instead the factory uses this method in an appropriate situation to dispose all content.
    /// </summary>
    /// <seealso cref="Elravo.ModelFramework.ModelFactory.Dispose"/>
    public override void Dispose()
    {
      // Packages and LocalizedStrings are disposed first. The DataLayout reference is then
      // released, and base.Dispose runs last.
      mPackages.ClearAndDispose();
      mLocalizedStrings.ClearAndDispose();

      // WrappedDispose is given a callback that sets the field to null, so the reference is
      // cleared as part of disposal.
      mDataLayout.WrappedDispose(() => mDataLayout = null);
      
      base.Dispose();
    }

    /// <summary>
    /// Returns all primary children of this instance.
    /// </summary>
    /// <returns>An IEnumerable that contains all primary children of this object.</returns>
    public override IEnumerable<HierarchicalModel> GetPrimaryChildren()
    {
      // Only the packages are reported as primary children. DataLayout and LocalizedStrings are
      // not included.
      return Packages;
    }
    #endregion

    #region Interface stuff

    /// <summary>
    /// The four static schemas start as null, and the instance properties below return them
    /// unchanged.
    /// </summary>
    private static IInterfaceSchema sPackagesInterfaceSchema = null;
    private static IInterfaceSchema sRuleSetModelInterfaceSchema = null;
    private static IInterfaceSchema sLocalizedStringsInterfaceSchema = null;
    private static IInterfaceSchema sDisplayNameInterfaceSchema = null;

    /// <summary>
    /// Gets the internal static interface schema of ICPackages.
    /// You can use this static property to get the interface schema for the interface ICPackages even if you don't have an instance of an object at hand.
    /// You still can use the PackagesInterfaceSchema property (non-static) to get the interface schema of a specific object instance.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema PackagesInterfaceSchema { get { return sPackagesInterfaceSchema; } }

    /// <summary>
    /// Gets the internal static interface schema of ICRuleSetModel.
    /// You can use this static property to get the interface schema for the interface ICRuleSetModel even if you don't have an instance of an object at hand.
    /// You still can use the RuleSetModelInterfaceSchema property (non-static) to get the interface schema of a specific object instance.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema RuleSetModelInterfaceSchema { get { return sRuleSetModelInterfaceSchema; } }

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
    /// This is shared by every RuleSet and stays null until assigned.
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
    /// The type info is resolved once per type and shared through TypeInfo and StaticTypeInfo.
    /// </summary>
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo( typeof( RuleSet ) );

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

    #region Actions

    /// <summary>
    /// This clears the field directly without going through the custodian, so unlike the DataLayout
    /// setter it does not route the change through SettingValue.
    /// </summary>
    private void act()
    {
      mDataLayout = null;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Display Name
    /// </summary>
    [LocalizedStringModelProperty]
    [ApiExposedProperty( ReadOnly = true )]
    public override string DisplayName
    {
      get
      {
        // DisplayName has no backing field and is read from LocalizationHelper under the key
        // "DisplayName".
        return LocalizationHelper.Instance.GetText( this, "DisplayName" );
      }

      set
      {
        Custodians.Instance.SettingValue( this, "DisplayName", DisplayName, value, 
          aVal => LocalizationHelper.Instance.SetText( this, "DisplayName", aVal ) );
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
        Custodians.Instance.SettingValue( this, "LocalizedStrings", mLocalizedStrings, value, aVal => mLocalizedStrings = aVal );
      }
    }

    /// <summary>
    /// Collection of Packages
    /// </summary>
    public CustodianObservableModelList<Package> Packages
    {
      get
      {
        return mPackages;
      }

      set
      {
        // Replacing the list goes through the custodian with SuppressObserverNotification, and the
        // field changes only in the callback.
        Custodians.Instance.SettingValue( this, "Packages", mPackages, value, aVal => mPackages = aVal,
          CustodianPropertyFlag.SuppressObserverNotification );
      }
    }

    /// <summary>
    /// The object data layout
    /// </summary>
    public ObjectDataLayout DataLayout
    {
      get
      {
        return mDataLayout;
      }

      set
      {
        // The layout is handed to the custodian like the collection properties, with
        // SuppressObserverNotification. A null value clears the reference.
        Custodians.Instance.SettingValue( this, "DataLayout", mDataLayout, value, aVal => mDataLayout = aVal,
          CustodianPropertyFlag.SuppressObserverNotification );
      }
    }

    /// <summary>
    /// Indicates whether the object data layout uses inheritance for objects
    /// </summary>
    public bool UseInheritance
    {
      get
      {
        return mUseInheritance;
      }

      set
      {
        // The custodian gets the field's current value and assigns the new one through the
        // callback.
        Custodians.Instance.SettingValue( this, "UseInheritance", mUseInheritance, value, aVal => mUseInheritance = aVal );
      }
    }

    #endregion

    #region Public Fields

    #endregion

    #region Private Properties

    #endregion

    #region Private Fields

    /// <summary>
    /// This has no initializer, so it defaults to false, unlike
    /// ObjectDataLayout.UseObjectTypeInheritance, which defaults to true.
    /// </summary>
    private bool mUseInheritance;
    private ObjectDataLayout mDataLayout;
    private CustodianObservableModelList<Package> mPackages;
    private CustodianObservableModelDictionary<string, ElravoMultiLanguageText> mLocalizedStrings;
    #endregion

  }
}
