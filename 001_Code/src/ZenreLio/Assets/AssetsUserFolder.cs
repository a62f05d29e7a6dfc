/*
 * Defines the user-created counterpart of the fixed assets folder: a sealed UserFolder that is
 * also an IAssetsFolder. Its schema and type metadata sit in static fields shared by every
 * instance and are handed out through the instance overrides.
 */
namespace ZenreLio.Assets
{
  using System;
  using ModelFramework;
  using ModelFramework.Attributes;
  using ModelFramework.Localization;
  using ModelFramework.Schema;
  using Elravo.Tools.StaticUtils;

  /// <summary>
/// User folder for assets
/// </summary>
  [ClassId(20)]
  [Version(2)]
  [HasOptTechnicalName("Ufo")]
  public sealed class AssetsUserFolder : UserFolder, IAssetsFolder
  {
    #region Polymorphic accessors / metadata

    // ClassSchema is defined by ZenreLio.Assets.AssetsUserFolder
    [TransientModelProperty]
    public override IClassSchema ClassSchema
    {
      get
      {
        return sClassSchema;
      }
    }

    private static IClassSchema sClassSchema = null;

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

    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(AssetsUserFolder));
    #endregion
    

    /// <summary>
    /// Unlike AssetsFolder, this passes no fixed id or system name to its base, so instances are
    /// not pinned to one identity across sessions.
    /// </summary>
    public AssetsUserFolder()
      : base()
    {
    }
    
  }
}
