/*
 * Defines the system folder model for entities: every instance passes the same fixed instance id
 * and the same system name to the base folder, and schema and type info live in static fields
 * shared across instances.
 */
#region Using Directives

using System;
using System.Runtime.CompilerServices;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Schema;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;

#endregion

namespace ZenreLio.Entities
{
  /// <summary>
  /// System folder that contains all entities.
  /// </summary>
  [Version(3)]
  [ApiExposedProperty("Entities", true)]
  [ClassId(21)]
  public sealed class ActorsFolder : SystemFolder
  {
    public const string cTechnicalName = "Entities";
    /// <summary>
    /// Derived once from a constant GUID, so the id is identical for every ActorsFolder instance.
    /// </summary>
    public static readonly ulong sId = InstanceIdManager.GetFixedId(new Guid("{B2969994-3260-4B8B-ACEE-A279EBE7DE2C}"));
    public static readonly string ActorsFolderSystemName = "ELRAVO_actorsFolder";
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (ActorsFolder));
    private static IClassSchema sClassSchema;

    public ActorsFolder()
      : base(ActorsFolder.sId, ActorsFolder.ActorsFolderSystemName)
    {
    }

    [TransientModelProperty]
    public override IClassSchema ClassSchema
    {
      get
      {
        return ActorsFolder.sClassSchema;
      }
    }

    [TransientModelProperty]
    public override TypeInfo TypeInfo
    {
      get
      {
        return ActorsFolder.sTypeInfo;
      }
    }

    /// <summary>
    /// Returns the same TypeInfo object as the instance TypeInfo property, without needing an
    /// instance.
    /// </summary>
    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo
    {
      get
      {
        return ActorsFolder.sTypeInfo;
      }
    }
  }
}
