using System;
using System.IO;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using ZalreZo.Logger;
using ZalreZo.Manifests;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization.Tools;
using ZenreLio.Journeys;
using ZenreLio.Tools;

namespace ZenreLio.Example
{
  /// <summary>Plays the editor's part: loads the manifest, starts the framework and the trait manager, makes a new project and prints its tree.</summary>
  public static class Program
  {
    public static Project NewProject()
    {
      if (ApplicationManifest.Instance == null)
        new ManifestLoader().LoadApplicationManifest(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZenreLio.AppManifest"), Logger.AppLogger);
      FrameworkBootstrap.Initialize(typeof(Project).Assembly);
      TraitManagerImpl.Initialize();
      var lProject = ModelGenerator.Make<Project>();
      Custodians.Instance.ActivateModel(lProject);
      ModelRepository.Instance.ChainingFinished(lProject);
      ProjectSetup.SetupProject(lProject);
      SimulationManager.Instance.SetupAllJourneysAndRefresh();
      return lProject;
    }

    private static void Print(HierarchicalModel aModel, string aIndent)
    {
      Console.WriteLine($"{aIndent}{aModel.DisplayName} [{aModel.GetType().Name} {aModel.Id:X}]");
      foreach (var lChild in aModel.Children.OfType<HierarchicalModel>())
        Print(lChild, aIndent + "  ");
    }

    public static void Main()
    {
      Print(NewProject(), "");
    }
  }
}
