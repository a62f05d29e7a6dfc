/*
 * Checks framework behaviour that new projects from the example program rely on: the system folder
 * layout with its fixed ids and names, a spot's outline colour tracking its background inside one
 * undoable transaction, and display names and texts kept per language. Tree flattens a model and
 * its hierarchical descendants, parent before children, for the folder lookups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Utils;
using Elravo.Wpf.Framework.Commands;
using Xunit;
using ZalreZo.Manifests;
using ZenreLio.Assets;
using ZenreLio.Entities;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization;
using ZenreLio.General.ProjectSettings;
using ZenreLio.Journeys;
using ZenreLio.Notes;
using ZenreLio.Scripting;
using ZenreLio.Story;
using ZenreLio.Worlds;

namespace ZenreLio.Tests.Framework
{
  public class FrameworkJobTests
  {
    private static IEnumerable<HierarchicalModel> Tree(HierarchicalModel aModel)
    {
      return new[] { aModel }.Concat(aModel.Children.OfType<HierarchicalModel>().SelectMany(Tree));
    }

    [Fact]
    public void NewProjectGetsTheSystemFoldersWithTheirFixedIdsAndNames()
    {
      ZenreLio.Example.Program.NewProject();
      var lProject = ZenreLio.Example.Program.NewProject();   // the second one too: the folders at fixed ids are its own

      // The nine top folders must come in exactly this order.
      Assert.Equal(new[] { typeof(StoryFolder), typeof(WorldsFolder), typeof(ActorsFolder), typeof(AssetsFolder), typeof(RootFolder), typeof(GlobalVariablesFolder),
                           typeof(NotesFolder), typeof(JourneysFolder), typeof(ProjectSettingsFolder) }, lProject.Children.Select(aC => aC.GetType()));
      // every system folder whose class fixes its id (static sId) sits at that id
      var lFolders = Tree(lProject).OfType<SystemFolder>().ToList();
      foreach (var lFolder in lFolders.Where(aF => aF.GetType().GetField("sId") != null))
        Assert.Equal((ulong)lFolder.GetType().GetField("sId").GetValue(null), lFolder.Id);
      // At least 12 folders with sId, so the loop above cannot pass by checking nothing.
      Assert.True(lFolders.Count(aF => aF.GetType().GetField("sId") != null) >= 12);
      Assert.Same(lProject.Children[0], ModelRepository.Instance.GetModel(StoryFolder.sId));
      Assert.Equal(StoryFolder.StoryFolderSystemName, ((SystemFolder)lProject.Children[0]).SystemName);
      var lEntityTemplates = ModelRepository.Instance.GetModel<ModelTemplatesTypedFolder>(ModelTemplatesTypedFolder.sIdEntities);
      Assert.Equal(ModelTemplatesTypedFolder.ModelTemplatesTypedFolderEntitiesSystemName, lEntityTemplates.SystemName);
      // The entity templates folder sits three levels below the project.
      Assert.Same(lProject, lEntityTemplates.Parent.Parent.Parent);
      Assert.Equal(2, lEntityTemplates.Children.Count);                           // supporting and main character templates
      Assert.Same(lProject, ModelRepository.Instance.GetModel<TraitTemplatesTypedFolder>(TraitTemplatesTypedFolder.sIdScriptTraits).Parent.Parent.Parent);
      Assert.Equal("ZenreLio.Scripting.GlobalVariablesFolder._Self_.Caption", lProject.Children[5].DisplayName);
    }

    /// <summary>
    /// The location and the spot are each added in custodian mode on their parent.
    /// </summary>
    private static Spot NewSpot(Project aProject)
    {
      var lWorlds = aProject.Children.OfType<WorldsFolder>().Single();
      var lLocation = ModelGenerator.Make<Location>(lWorlds);
      lWorlds.DoInCustodianMode(aW => aW.Children.Add(lLocation));
      var lSpot = ModelGenerator.Make<Spot>(lLocation);
      lLocation.DoInCustodianMode(aL => aL.Children.Add(lSpot));
      return lSpot;
    }

    [Fact]
    public void SpotOutlineFollowsItsBackgroundKeepingAlphaAndUndoRestoresBoth()
    {
      var lSpot = NewSpot(ZenreLio.Example.Program.NewProject());
      lSpot.BackgroundColor = new Color(0.2f, 0.4f, 0.6f, 1f);
      lSpot.OutlineColor = new Color(0.2f, 0.4f, 0.6f, 0.5f);               // same colour as the background, half transparent
      // Reset clears the undo history left by the setup, so the single Undo below reverts the
      // colour transaction.
      OrderManager.Instance.Reset();

      GWrappingOrderTransaction<WrappingOrder>.Do(lSpot, "colour", () => lSpot.BackgroundColor = new Color(1f, 0f, 0f, 1f));

      // The outline takes the new RGB 1, 0, 0 but keeps its own alpha of 0.5.
      Assert.Equal(new Color(1f, 0f, 0f, 0.5f), lSpot.OutlineColor);
      // One Undo restores both colours, so the outline change is part of the same transaction.
      Assert.True(OrderManager.Instance.Undo());
      Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1f), lSpot.BackgroundColor);
      Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.5f), lSpot.OutlineColor);
      Assert.True(OrderManager.Instance.Redo());
      Assert.Equal(new Color(1f, 0f, 0f, 1f), lSpot.BackgroundColor);
      Assert.Equal(new Color(1f, 0f, 0f, 0.5f), lSpot.OutlineColor);
    }

    [Fact]
    public void DisplayNameAndTextAreKeptPerLanguage()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lSpot = NewSpot(lProject);
      var lFeature = Tree(lProject).OfType<FeatureBlueprint>().First();
      var lTexts = ApplicationManifest.Instance.TextRepository;
      var lCulture = lTexts.CurrentCulture;
      // The text repository is process-wide, so finally puts the old culture back.
      try
      {
        lTexts.SetCulture(new CultureInfo("de-DE"));
        lSpot.DisplayName = "Brunnen";
        lFeature.Text = "Grundwerte";
        lTexts.SetCulture(new CultureInfo("en-US"));
        lSpot.DisplayName = "Well";
        lFeature.Text = "Basics";

        // Each culture keeps its own value: writing en-US did not overwrite de-DE.
        Assert.Equal("Well", lSpot.DisplayName);
        Assert.Equal("Basics", lFeature.Text);
        lTexts.SetCulture(new CultureInfo("de-DE"));
        Assert.Equal("Brunnen", lSpot.DisplayName);
        Assert.Equal("Grundwerte", lFeature.Text);
      }
      finally
      {
        lTexts.SetCulture(lCulture);
      }
    }
  }
}
