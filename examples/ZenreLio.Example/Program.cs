using System;
using System.IO;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Serialization;
using ZalreZo.Logger;
using ZalreZo.Manifests;
using ZenreLio.Assets.Manager;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization.Tools;
using ZenreLio.Journeys;
using ZenreLio.Tools;

namespace ZenreLio.Example
{
  /// <summary>Plays the editor's part: loads the manifest, starts the framework and the trait manager, makes a new project or opens a stored one, and prints its tree.</summary>
  public static class Program
  {
    /// <summary>File of a project in its folder (the store's XML form); the folder also holds Assets.sqlite and the assets.</summary>
    public const string ProjectFileName = "Project.xml";

    private static void StartFramework()
    {
      if (ApplicationManifest.Instance == null)
        new ManifestLoader().LoadApplicationManifest(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenreLio.AppManifest"), Logger.AppLogger);
      FrameworkBootstrap.Initialize(typeof(Project).Assembly);
      TraitManagerImpl.Initialize();
    }

    public static Project NewProject()
    {
      StartFramework();
      var lProject = ModelGenerator.Make<Project>();
      Custodians.Instance.ActivateModel(lProject);
      ModelRepository.Instance.ChainingFinished(lProject);
      TraitManager.Instance.PostLoadHandling();          // the basic traits, from which ProjectSetup's default features derive
      ProjectSetup.SetupProject(lProject);
      SimulationManager.Instance.SetupAllJourneysAndRefresh();
      return lProject;
    }

    /// <summary>Opens the project stored in aProjectFolder: loads it (models stored at older versions are upgraded), lets the trait manager find its basic traits, starts the asset manager on the folder and refreshes all journeys.</summary>
    public static Project OpenProject(string aProjectFolder)
    {
      StartFramework();
      var lProject = (Project)ProjectStore.Load(Path.Combine(aProjectFolder, ProjectFileName));
      TraitManager.Instance.PostLoadHandling();
      AssetManager.Start(aProjectFolder);
      SimulationManager.Instance.SetupAllJourneysAndRefresh();
      return lProject;
    }

    private static void Print(HierarchicalModel aModel, string aIndent)
    {
      Console.WriteLine($"{aIndent}{aModel.DisplayName} [{aModel.GetType().Name} {aModel.Id:X}]");
      foreach (var lChild in aModel.Children.OfType<HierarchicalModel>())
        Print(lChild, aIndent + "  ");
    }

    /// <summary>No argument: prints a new project. A folder: opens the project stored there (a new one is saved there first if none is) and prints it.</summary>
    public static void Main(string[] aArgs)
    {
      if (aArgs.Length == 0)
      {
        Print(NewProject(), "");
        return;
      }
      if (!File.Exists(Path.Combine(aArgs[0], ProjectFileName)))
      {
        Directory.CreateDirectory(aArgs[0]);
        ProjectStore.Save(NewProject(), Path.Combine(aArgs[0], ProjectFileName));
      }
      Print(OpenProject(aArgs[0]), "");
      AssetManager.Stop();
    }
  }
}
