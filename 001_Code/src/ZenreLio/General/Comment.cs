/*
 * Defines a comment placed on a diagram that records who created it and when. Both setters route
 * through the shared custodian instead of writing the fields directly, and the display name is
 * derived from StoryHelper on every read. Its class, interface and type metadata sit in static
 * fields shared by all comments and are returned by the instance properties.
 */
namespace ZenreLio.General
{
  using System;
  using ZenreLio.Story.Tools;
  using ModelFramework.Types;
  using ModelFramework;
  using ModelFramework.Attributes;
  using ModelFramework.Localization;
  using ModelFramework.Schema;
  using Elravo.Tools.StaticUtils;
  using Custodian = Elravo.ModelFramework.Custodian;

  /// <summary>
  /// Represents comment model
  /// </summary>
  [ClassId(25)]
  [Version(2)]
  public sealed class Comment: DiagramItem, IComment, IModelWithDisplayName, ICDisplayName, ICComment
  {
    #region Polymorphic accessors / metadata

    // ClassSchema is defined by ZenreLio.General.Comment
    [TransientModelProperty]
    public override IClassSchema ClassSchema
    {
      get
      {
        return sClassSchema;
      }
    }

    /// <summary>
    /// These fields are static and start as null, so ClassSchema and the interface schema getters
    /// below return null until the fields are assigned.
    /// </summary>
    private static IClassSchema sClassSchema = null;

    [TransientModelProperty]
    public IInterfaceSchema DisplayNameInterfaceSchema
    {
      get
      {
        return sDisplayNameInterfaceSchema;
      }
    }

    private static IInterfaceSchema sDisplayNameInterfaceSchema = null;

    [TransientModelProperty]
    public IInterfaceSchema CommentInterfaceSchema
    {
      get
      {
        return sCommentInterfaceSchema;
      }
    }

    private static IInterfaceSchema sCommentInterfaceSchema = null;

    [TransientModelProperty]
    public override IInterfaceSchema BackgroundColorInterfaceSchema
    {
      get
      {
        return sBackgroundColorInterfaceSchema;
      }
    }

    private static IInterfaceSchema sBackgroundColorInterfaceSchema = null;

    [TransientModelProperty]
    public override IInterfaceSchema DiagramItemInterfaceSchema
    {
      get
      {
        return sDiagramItemInterfaceSchema;
      }
    }

    private static IInterfaceSchema sDiagramItemInterfaceSchema = null;

    [TransientModelProperty]
    public override IInterfaceSchema ShortIdInterfaceSchema
    {
      get
      {
        return sShortIdInterfaceSchema;
      }
    }

    private static IInterfaceSchema sShortIdInterfaceSchema = null;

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

  /// <summary>
  /// Computed once per type, so TypeInfo and StaticTypeInfo return the same object.
  /// </summary>
  private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof(Comment));
  #endregion

    private string mCreatedBy;
    private DateTime mCreatedOn;

    [ApiExposedProperty(ReadOnly = true)]
    public string CreatedBy
    {
      get
      {
        return mCreatedBy;
      }
      set
      {
        // The field is not assigned here; the custodian receives the property name, the old value,
        // the new value, and the lambda that performs the write.
        Custodian.Custodians.Instance.SettingValue(this, CComment.CreatedByProperty, mCreatedBy, value, aVal => mCreatedBy = aVal);
      }
    }

    [ApiExposedProperty(ReadOnly = true)]
    public DateTime CreatedOn
    {
      get
      {
        return mCreatedOn;
      }
      set
      {
        // Same pattern as CreatedBy, keyed by CreatedOnProperty.
        Custodian.Custodians.Instance.SettingValue(this, CComment.CreatedOnProperty, mCreatedOn, value, aVal => mCreatedOn = aVal);
      }
    }

    [LocalizedStringModelProperty, CalculatedModelProperty]
    public override string DisplayName
    {
      get
      {
        return StoryHelper.GetCommentName(this);
      }
      set
      {
        // The assigned value is discarded; setting only raises a change notification, so readers
        // fetch the recomputed name.
        RaisePropertyChanged("DisplayName", false);
      }
    }
    
    public Comment() : base()
    {
      // Runs after the base constructor, so every new comment starts with this background color.
      BackgroundColor = new Color(0xFF000000);
    }
  }
}
