/*
 * Holds the project root model: a list of top-level child models, a separate list of temporary
 * models not yet in the business tree, a system name, text, two GUIDs, and a display name read
 * from an attached manifest interface. Most scalar setters hand the old value, the new value and a
 * field-writing lambda to Custodians.Instance.SettingValue instead of assigning the field
 * directly. The list setters and the text-setup setter assign their fields themselves. Both lists
 * are created in the constructor with this model as owner, and Dispose clears and disposes the
 * temporary list before the base disposal runs.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Elravo.Localization;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.SchemaSerialization.Converter;
using ZenreLio.Assets;
using ZenreLio.Assets.Tools;
using ZenreLio.Journeys;
using Elravo.Tools.StaticUtils;

#endregion

namespace ZenreLio.General
{
  /// <summary>
  /// Model containing data about the current ELRAVO project file.
  /// </summary>
  [Version(11)]
  [ClassId(61)]
  public sealed class Project : DiagramItem, IProject, IProjectRoot, ICProjectRoot, IModelWithSystemName, ICSystemName, ICProject, IModelWithDisplayName
  {
    /// <summary>
    /// The constructor writes this same text as a literal rather than through the constant, so a
    /// change here has to be mirrored there.
    /// </summary>
    public const string ProjectSystemName = "ELRAVO_project";
    private CustodianObservableModelList<HierarchicalModel> mChildren;
    private CustodianObservableModelList<BusinessModel> mTemporaryModels;
    private static readonly TypeInfo sTypeInfo = TypeInfoManager.GetTypeInfo(typeof (Project));
    private string mSystemName = string.Empty;
    private string mText;
    /// <summary>
    /// Initialized per instance, so each newly constructed project starts with a distinct GUID
    /// until the ProjectGuid setter replaces it.
    /// </summary>
    private Guid mProjectGuid = Guid.NewGuid();
    private TextRepositorySetup mTextRepositorySetup = new TextRepositorySetup();
    private static IClassSchema sClassSchema;
    private static IInterfaceSchema sBackgroundColorInterfaceSchema;
    private static IInterfaceSchema sDiagramItemInterfaceSchema;
    private static IInterfaceSchema sDisplayNameInterfaceSchema;
    private static IInterfaceSchema sProjectInterfaceSchema;
    private static IInterfaceSchema sProjectRootInterfaceSchema;
    private static IInterfaceSchema sShortIdInterfaceSchema;
    private static IInterfaceSchema sSystemNameInterfaceSchema;
    private static IInterfaceSchema sParentInterfaceSchema;
    private static IInterfaceSchema sChildrenInterfaceSchema;

    /// <summary>
    /// SystemName is set first, through its custodian-routed setter; the two lists are then created
    /// with this model as owner and with the property name under which each is exposed.
    /// </summary>
    public Project()
    {
      this.SystemName = "ELRAVO_project";
      this.mTemporaryModels = new CustodianObservableModelList<BusinessModel>((HierarchicalModel) this, "TemporaryModels");
      this.mChildren = new CustodianObservableModelList<HierarchicalModel>((HierarchicalModel) this, "Children");
    }

    [TextRepositorySetupConverterBinding]
    public TextRepositorySetup TextRepositorySetup
    {
      get
      {
        return this.mTextRepositorySetup;
      }
      // Assigns the field directly, with no change notification and no custodian call, unlike Text
      // below.
      set
      {
        this.mTextRepositorySetup = value;
      }
    }

    /// <summary>
    /// translated or collected text
    /// </summary>
    public string Text
    {
      get
      {
        return this.mText;
      }
      set
      {
        // The lambda is the only write to mText; SettingValue receives it together with the old
        // and the new value.
        Custodians.Instance.SettingValue<string>((PropertyChangedNotifier) this, "Text", this.mText, value, (Action<string>) (aVal => this.mText = aVal), CustodianPropertyFlag.None);
      }
    }

    /// <summary>
    /// Value of the DisplayName property being served by the project manifest.
    /// </summary>
    [ApiExposedProperty(ReadOnly = true)]
    public override string DisplayName
    {
      // With no manifest interface attached the getter returns an empty string instead of
      // dereferencing null.
      get
      {
        if (this.ManifestInterface != null)
          return this.ManifestInterface.DisplayName;
        return string.Empty;
      }
      // The assigned value is discarded; the setter only raises a change notification, so
      // listeners re-read the manifest-derived getter.
      set
      {
        this.RaisePropertyChanged("DisplayName", false);
      }
    }

    /// <summary>
    /// Children of the project root.
    /// </summary>
    [ListCustodianFlags((Elravo.ModelFramework.Custodian.CustodianListCollectionFlag) 7)]
    [UniqueElementsList]
    public override CustodianObservableModelList<HierarchicalModel> Children
    {
      get
      {
        return this.mChildren;
      }
      // The new list is swapped in without passing through Custodians.Instance.SettingValue; only
      // the change notification is raised afterwards.
      set
      {
        this.mChildren = value;
        this.RaisePropertyChanged("Children", false);
      }
    }

    [MutableModelProperty]
    [TransientModelProperty]
    public IProjectManifestInterface ManifestInterface { get; set; }

    public Guid ProjectGuid
    {
      get
      {
        return this.mProjectGuid;
      }
      set
      {
        // Passes flag value 4 rather than None, the same value FlowFragment uses for
        // FeatureStorage.
        Custodians.Instance.SettingValue<Guid>((PropertyChangedNotifier) this, "ProjectGuid", this.mProjectGuid, value, (Action<Guid>) (aVal => this.mProjectGuid = aVal), (CustodianPropertyFlag) 4);
      }
    }

    [MutableModelProperty]
    [TransientModelProperty]
    public Guid UniqueProjectGuid { get; set; }

    /// <summary>
    /// Models not being part of the project business tree yet.
    /// (e.g. a link on a hotspot being constructed)
    /// </summary>
    [MutableModelProperty]
    [UniqueElementsList]
    [TransientModelProperty]
    public CustodianObservableModelList<BusinessModel> TemporaryModels
    {
      get
      {
        return this.mTemporaryModels;
      }
      // Replaces the list with neither a custodian call nor a change notification.
      set
      {
        this.mTemporaryModels = value;
      }
    }

    /// <summary>
    /// The internal name of a business model.
    /// </summary>
    public string SystemName
    {
      get
      {
        return this.mSystemName;
      }
      set
      {
        Custodians.Instance.SettingValue<string>((PropertyChangedNotifier) this, "SystemName", this.mSystemName, value, (Action<string>) (aVal => this.mSystemName = aVal), CustodianPropertyFlag.None);
      }
    }

    public override void Dispose()
    {
      // Temporary models are cleared and disposed before base.Dispose runs; Children is not
      // touched in this override.
      this.mTemporaryModels.ClearAndDispose();
      base.Dispose();
    }

    [TransientModelProperty]
    public override IClassSchema ClassSchema
    {
      get
      {
        return Project.sClassSchema;
      }
    }

    /// <summary>
    /// Each schema getter below returns a static field, so all Project instances share one schema
    /// object per interface.
    /// </summary>
    [TransientModelProperty]
    public override IInterfaceSchema BackgroundColorInterfaceSchema
    {
      get
      {
        return Project.sBackgroundColorInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public override IInterfaceSchema DiagramItemInterfaceSchema
    {
      get
      {
        return Project.sDiagramItemInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema DisplayNameInterfaceSchema
    {
      get
      {
        return Project.sDisplayNameInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema ProjectInterfaceSchema
    {
      get
      {
        return Project.sProjectInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema ProjectRootInterfaceSchema
    {
      get
      {
        return Project.sProjectRootInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public override IInterfaceSchema ShortIdInterfaceSchema
    {
      get
      {
        return Project.sShortIdInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema SystemNameInterfaceSchema
    {
      get
      {
        return Project.sSystemNameInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public override IInterfaceSchema ParentInterfaceSchema
    {
      get
      {
        return Project.sParentInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public IInterfaceSchema ChildrenInterfaceSchema
    {
      get
      {
        return Project.sChildrenInterfaceSchema;
      }
    }

    [TransientModelProperty]
    public override TypeInfo TypeInfo
    {
      get
      {
        return Project.sTypeInfo;
      }
    }

    /// <summary>
    /// Returns the same object as the instance TypeInfo property, computed once from
    /// typeof(Project) when the type is initialized.
    /// </summary>
    [TransientModelProperty]
    public static TypeInfo StaticTypeInfo
    {
      get
      {
        return Project.sTypeInfo;
      }
    }
  }
}
