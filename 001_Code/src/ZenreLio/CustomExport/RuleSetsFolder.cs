using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using System;

namespace ZenreLio.CustomExport
{
  /// <summary>
  /// Class with the following IDL code:
  /// [Version(1)]
  /// [ClassId(179)]
  /// [ApiExposedProperty("RuleSets")]
  /// sealed class RuleSetsFolder : SystemFolder, ICRuleSetsFolder
  /// {
  /// }
  /// </summary>
  [Version(1)]
  [ClassId(179)]
  [ApiExposedProperty("RuleSets")]
  public sealed class RuleSetsFolder : SystemFolder, IRuleSetsFolder
  {
    #region Consts

    /// <summary>
    /// The technical name of this instance.
    /// </summary>
    public const string cTechnicalName = "RuleSets";

    /// <summary>
    /// The fixed Id of this instance.
    /// </summary>
    public static readonly UInt64 sId = InstanceIdManager.CreateFixedId( new Guid( "{DEE7C886-7A46-447A-8184-C31ED3056293}" ) );

    /// <summary>
    /// The System Name of this instance.
    /// </summary>
    public static readonly string RuleSetsFolderSystemName = "ELRAVO_ruleSetsFolder";

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public RuleSetsFolder()
      : base( sId, RuleSetsFolderSystemName )
    {
    }
    #endregion


    #region Interface stuff

    /// <summary>
    /// This static schema starts as null. RuleSetsFolderInterfaceSchema returns it unchanged, so
    /// the property yields null until the field is assigned.
    /// </summary>
    private static IInterfaceSchema sRuleSetsFolderInterfaceSchema = null;

    /// <summary>
    /// Gets the internal static interface schema of ICRuleSetsFolder.
    /// You can use this static property to get the interface schema for the interface ICRuleSetsFolder even if you don't have an instance of an object at hand.
    /// You still can use the RuleSetsFolderInterfaceSchema property (non-static) to get the interface schema of a specific object instance.
    /// </summary>
    [TransientModelProperty]
    public IInterfaceSchema RuleSetsFolderInterfaceSchema { get { return sRuleSetsFolderInterfaceSchema; } }

    #endregion

    #region Static Class schema stuff

    /// <summary>
    /// This class schema is shared by every RuleSetsFolder instance and stays null until assigned.
    /// The ClassSchema override returns it directly.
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
    /// The type info is resolved once for the type during static initialisation. It is returned by
    /// both the TypeInfo override and StaticTypeInfo, so instance and static lookups always agree.
    /// </summary>
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo( typeof( RuleSetsFolder ) );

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
  }
}
