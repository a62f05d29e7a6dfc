/*
 * Exercises the general model layer of a freshly generated example project. Each test calls
 * ZenreLio.Example.Program.NewProject, builds models under the project's single StoryFolder,
 * AssetsFolder or ActorsFolder through the Add, Node, AddPin and Connect helpers, and then asserts
 * on display names, filters, flow path resolution, preview view boxes, export rule sets and trait
 * values. The helpers pair ModelGenerator.Make with adding the result to its parent's collection.
 * Shared singletons such as ProjectSettingsHelper, AssetManager and TraitManager hold state across
 * calls, so the tests reset them or stop them explicitly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Elravo.Editor.ProjectSettings;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Search;
using Elravo.ModelFramework.Utils;
using Elravo.Wpf.Framework.Diagram;
using Xunit;
using ZenreLio.General;
using ZenreLio.Assets;
using ZenreLio.Assets.Manager;
using ZenreLio.CustomExport;
using ZenreLio.Entities;
using ZenreLio.General.Filters;
using ZenreLio.General.ModelCustomization;
using ZenreLio.General.ModelCustomization.Tools;
using ZenreLio.General.ProjectSettings;
using ZenreLio.Story;
using ZenreLio.Tools;
using FlowPaths = ZenreLio.Tools.ConnectionHelper;

namespace ZenreLio.Tests.General
{
  public class GeneralTests
  {
    /// <summary>
    /// Single throws if the generated project has no StoryFolder or more than one, so a change to
    /// the example project's layout fails every test that uses this helper.
    /// </summary>
    private static StoryFolder Story(Project aProject)
    {
      return aProject.Children.OfType<StoryFolder>().Single();
    }

    /// <summary>
    /// Whatever ModelGenerator.Make does with the initializer happens before the model is appended
    /// to aParent.Children. Values set there, such as a Link target or an asset filename, are
    /// therefore already in place when the parent receives the child.
    /// </summary>
    private static T Add<T>(HierarchicalModel aParent, Action<T> aInit = null) where T : HierarchicalModel
    {
      var lModel = ModelGenerator.Make<T>(aParent, aInit);
      aParent.Children.Add(lModel);
      return lModel;
    }

    private static Dialog AddDialog(HierarchicalModel aParent, string aName)
    {
      return Add<Dialog>(aParent, d => d.DisplayName = aName);
    }

    [Fact]
    public void FlowSettingsComeFromTheProjectWhenEnforcedElseFromTheUser()
    {
      // The new project has to exist before Reset, so that the helper's Flow.ProjectSettings is
      // the one ProjectSettingsFlow the repository holds.
      var lProject = ZenreLio.Example.Program.NewProject();
      ProjectSettingsHelper.Reset();
      var lFlow = ProjectSettingsHelper.Flow.ProjectSettings;
      Assert.Same(ModelRepository.Instance.GetModels<ProjectSettingsFlow>().Single(), lFlow);

      // User-level values (20, 33) sit on the DiagramPanelSettings singleton and project values
      // (10, 44) on the settings model. With both Enforced flags false the helper returns the user
      // values; with both true it returns the project values.
      DiagramPanelSettings.Instance.GridSize = 20;
      DiagramPanelSettings.Instance.SpacingVertical = 33;
      lFlow.GridSize = 10;
      lFlow.SpacingVertical = 44;
      lFlow.GridSizeEnforced = false;
      lFlow.SpacingEnforced = false;
      Assert.Equal(20f, ProjectSettingsHelper.Flow.GridSize);
      Assert.Equal(33f, ProjectSettingsHelper.Flow.SpacingVertical);
      lFlow.GridSizeEnforced = true;
      lFlow.SpacingEnforced = true;
      Assert.Equal(10f, ProjectSettingsHelper.Flow.GridSize);
      Assert.Equal(44f, ProjectSettingsHelper.Flow.SpacingVertical);

      // A value set through the helper is expected to land on the single ProjectSettingsGeneral
      // model in the repository.
      ProjectSettingsHelper.General.AskForCommitMessage = true;
      Assert.True(ModelRepository.Instance.GetModels<ProjectSettingsGeneral>().Single().AskForCommitMessage);

      // After a second project and a Reset, the helper must hand out the new project's settings
      // model, not the one it held for the first project.
      ZenreLio.Example.Program.NewProject();
      ProjectSettingsHelper.Reset();
      Assert.NotSame(lFlow, ProjectSettingsHelper.Flow.ProjectSettings);
      Assert.Same(ModelRepository.Instance.GetModels<ProjectSettingsFlow>().Single(), ProjectSettingsHelper.Flow.ProjectSettings);
    }

    [Fact]
    public void LinkShowsTheTargetThenTheStoredNameThenInvalidAndResolvesToTheTarget()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lDialog = AddDialog(Story(lProject), "The Dragon");
      var lNew = Add<Link>(Story(lProject));
      // A link with no target shows the localization key for a new link instead of a name.
      Assert.Equal("ZenreLio.General.Link.New.Caption", lNew.DisplayName);

      // The target is set in the initializer, before the link joins the story. Resolve follows a
      // link to its target and returns a model that is not a link unchanged.
      var lLink = Add<Link>(Story(lProject), l => l.Target = ModelDependencyHelper.CreateGenericModelDependency(l, lDialog));
      Assert.Equal("The Dragon", lLink.DisplayName);
      Assert.Same(lDialog, LinkHelper.Resolve(lLink));
      Assert.Same(lDialog, LinkHelper.Resolve(lDialog));

      Story(lProject).Children.Remove(lDialog);
      Assert.Equal("The Dragon", lLink.DisplayName);                           // the name stored with the dependency
      // Once the stored name constraint is removed there is nothing left to show, so the caption
      // falls back to the invalid-link key.
      lLink.Target.Constraints.Remove("DisplayNameMultiLanguageText");
      Assert.Equal("ZenreLio.General.Link.Invalid.Caption", lLink.DisplayName);
    }

    [Fact]
    public void CommentIsNamedByAuthorAndTextAndIsBlack()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lComment = Add<Comment>(Story(lProject));
      Assert.Equal("ZenreLio.General.Comment._Self_.Caption", lComment.DisplayName);
      Assert.True(lComment.BackgroundColor.IsSameColor(new Elravo.ModelFramework.Types.Color(0xFF000000)));

      // The display name is the text with its tags removed and the three spaces collapsed to one;
      // the quotes come from the text itself. The prefix is the caption key while CreatedBy is
      // unset and the author once it is set.
      lComment.Text = "<p>\"Slay   the dragon\"</p>";
      Assert.Equal("ZenreLio.General.Comment._Self_.Caption: \"Slay the dragon\"", lComment.DisplayName);
      lComment.CreatedBy = "Ann";
      Assert.Equal("Ann: \"Slay the dragon\"", lComment.DisplayName);
    }

    /// <summary>
    /// Relation defaults to Contains and matching is case-insensitive unless aCase is true.
    /// Initialize is called before the filter is returned, as it is for every filter in these tests
    /// before IsMatch.
    /// </summary>
    private static TextFilter Text(string aSearch, SearchTextIn aWhere, StringFilterRelation aRelation = StringFilterRelation.Contains, bool aCase = false)
    {
      var lFilter = new TextFilter { SearchText = aSearch, WhereToSearch = aWhere, Relation = aRelation, IsCaseSensitive = aCase };
      lFilter.Initialize();
      return lFilter;
    }

    [Fact]
    public void TextFilterSearchesNamesTextsAndTechnicalNames()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lDialog = AddDialog(Story(lProject), "The Dragon");
      lDialog.Text = "<b>Fire</b> and smoke";
      lDialog.OptTechnicalName = "Dlg_Cave";

      // The name "The Dragon" matches "dragon" only when matching is case-insensitive. DisplayText
      // is the dialog text without tags, so "fire and" matches "<b>Fire</b> and smoke", while the
      // name is not part of the display text.
      Assert.True(Text("dragon", SearchTextIn.DisplayName).IsMatch(lDialog));
      Assert.False(Text("dragon", SearchTextIn.DisplayName, aCase: true).IsMatch(lDialog));
      Assert.False(Text("dragon", SearchTextIn.DisplayText).IsMatch(lDialog));
      Assert.True(Text("fire and", SearchTextIn.DisplayText).IsMatch(lDialog));
      // The technical name Dlg_Cave is found under TechnicalNamesAndReferences. Combining the name
      // and text flags still misses "Cave".
      Assert.True(Text("Dlg_", SearchTextIn.TechnicalNamesAndReferences, StringFilterRelation.StartsWith).IsMatch(lDialog));
      Assert.False(Text("Cave", SearchTextIn.DisplayName | SearchTextIn.DisplayText).IsMatch(lDialog));
      // NotContains inverts the test: a name without "wolf" matches.
      Assert.True(Text("wolf", SearchTextIn.DisplayName, StringFilterRelation.NotContains).IsMatch(lDialog));
    }

    [Fact]
    public void ConflictSearchFindsDuplicatedTechnicalNamesAndBrokenReferences()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lOne = Add<FlowFragment>(Story(lProject));
      var lTwo = Add<FlowFragment>(Story(lProject));
      var lThree = Add<FlowFragment>(Story(lProject));
      lOne.OptTechnicalName = "Same";
      lTwo.OptTechnicalName = "Same";
      lThree.OptTechnicalName = "Other";
      // Two fragments share "Same", so the first counts as a duplicate while the fragment named
      // "Other" does not.
      var lFilter = new FindConflictsFilter { SearchIn = SearchConflictsIn.DuplicatedTechnicalName };
      lFilter.Initialize();
      Assert.True(lFilter.IsMatch(lOne));
      Assert.False(lFilter.IsMatch(lThree));

      // While lThree is still in the story the link to it is not broken, but lThree's own text
      // carries a braced id.
      var lLink = Add<Link>(Story(lProject), l => l.Target = ModelDependencyHelper.CreateGenericModelDependency(l, lThree));
      lThree.Text = "see {" + Guid.NewGuid() + "}";
      lFilter = new FindConflictsFilter { SearchIn = SearchConflictsIn.BrokenReferences };
      lFilter.Initialize();
      Assert.False(lFilter.IsMatch(lLink));
      Assert.True(lFilter.IsMatch(lThree));                                     // a markup reference to no model
      // Removing the link's target from the story turns the link into a broken reference.
      Story(lProject).Children.Remove(lThree);
      Assert.True(lFilter.IsMatch(lLink));
    }

    [Fact]
    public void ModelFilterStringsMatchByTypeAndAreBuiltFromCategories()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lDialog = AddDialog(Story(lProject), "D");
      // A file category name is wrapped as a filter string; the Image category gives
      // "Asset:[Image;]", which does not match a Dialog.
      Assert.Equal("Asset:[Image;]", ModelFilterHelper.CreateFilter(global::ZalreZo.Data.FileCategory.Names.Image));
      // A comma-separated list of type names matches the dialog. The empty string also matches it,
      // but null matches nothing.
      Assert.True(ModelFilterHelper.Match(lDialog, "FlowFragment,Dialog"));
      Assert.False(ModelFilterHelper.Match(lDialog, "Asset:[Image;]"));
      Assert.True(ModelFilterHelper.Match(lDialog, ""));
      Assert.False(ModelFilterHelper.Match(lDialog, (string)null));
    }

    [Fact]
    public void ConflictSearchFindsMissingAssetsAndTraitValuesOutOfBounds()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lFolder = lProject.Children.OfType<AssetsFolder>().Single();
      // A unique temp directory with an Assets folder that holds only here.txt; gone.txt is never
      // written, so that asset's file is absent.
      string lProjectDir = Path.Combine(Path.GetTempPath(), "general-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(lProjectDir, "Assets"));
      File.WriteAllText(Path.Combine(lProjectDir, "Assets", "here.txt"), "present");
      var lHere = Add<Asset>(lFolder, a => a.AssetFilename = "here.txt");
      var lGone = Add<Asset>(lFolder, a => a.AssetFilename = "gone.txt");
      var lFilter = new FindConflictsFilter { SearchIn = SearchConflictsIn.Missing2dAssets };
      lFilter.Initialize();
      try
      {
        AssetManager.Start(lProjectDir);
        // The loop polls every 100 ms for at most 100 rounds (about 10 seconds) until neither
        // asset is Pending or Working, so the filter judges settled asset states.
        for (int i = 0; i < 100 && new[] { lHere, lGone }.Any(a => AssetManager.GetAssetState(a) == AssetStateEx.Pending || AssetManager.GetAssetState(a) == AssetStateEx.Working); i++)
          Thread.Sleep(100);
        Assert.False(lFilter.IsMatch(lHere));
        Assert.True(lFilter.IsMatch(lGone));
      }
      finally
      {
        // Stop runs in finally, so a failing assertion does not leave the manager running on the
        // temp directory.
        AssetManager.Stop();
      }

      // The entity is added in custodian mode, activated, and only then switched to the main
      // character template.
      var lTM = TraitManager.Instance;
      var lMain = ModelRepository.Instance.GetModels<ModelTemplate>().Last(t => t.TechnicalName == "DefaultMainCharacterTemplate");
      var lActors = lProject.Children.OfType<ActorsFolder>().Single();
      var lEntity = ModelGenerator.Make<Entity>(lActors);
      lActors.DoInCustodianMode(f => f.Children.Add(lEntity));
      Custodians.Instance.ActivateModel(lEntity);
      lTM.SwitchModelTemplate(lMain, lEntity);
      var lAge = lMain.Features.SelectMany(f => f.Traits).Single(t => lTM.GetResolvedMetaData<string>(t, "TechnicalName", TraitOverrideMetaData.MetaDataTypes.Value) == "Age");
      // MaxValue 100 on the template's Age trait makes the model value 42 in range and 420 out of
      // range, and the FeatureValues conflict search reports only the latter.
      lTM.OverrideTraitDataValue(lAge, "MaxValue", 100.0, false);
      lFilter = new FindConflictsFilter { SearchIn = SearchConflictsIn.FeatureValues };
      lFilter.Initialize();
      lTM.OverrideTraitDataValue(lEntity, new ModelReference<TraitOverride>(lTM.GetHomeFeatureTrait(lAge)), 42.0);
      Assert.False(lFilter.IsMatch(lEntity));
      lTM.OverrideTraitDataValue(lEntity, new ModelReference<TraitOverride>(lTM.GetHomeFeatureTrait(lAge)), 420.0);
      Assert.True(lFilter.IsMatch(lEntity));
    }

    /// <summary>
    /// The pin is owned by the node and appended to either its output or its input pins.
    /// </summary>
    private static Pin AddPin(ConnectableModel aNode, bool aOutput)
    {
      var lPin = ModelGenerator.Make<Pin>(aNode);
      (aOutput ? aNode.OutputPins : aNode.InputPins).Add(lPin);
      return lPin;
    }

    /// <summary>
    /// Places the node at (0, aY) and adds one input and one output pin only when the type created
    /// none, so callers can always index pin 0.
    /// </summary>
    private static T Node<T>(HierarchicalModel aParent, double aY) where T : ConnectableModel
    {
      var lNode = Add<T>(aParent, n => n.Position = new Point(0, aY));
      if (lNode.InputPins.Count == 0) AddPin(lNode, false);
      if (lNode.OutputPins.Count == 0) AddPin(lNode, true);
      return lNode;
    }

    /// <summary>
    /// The connection references both pins by ModelReference and is added to aParent, not to either
    /// node.
    /// </summary>
    private static Connection Connect(HierarchicalModel aParent, Pin aFrom, Pin aTo)
    {
      return Add<Connection>(aParent, c => { c.SourcePin = new ModelReference<Pin>(aFrom); c.TargetPin = new ModelReference<Pin>(aTo); });
    }

    [Fact]
    public void FlowPathsRunThroughHubsAndJumpsSortedByPosition()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lStory = Story(lProject);
      // Wiring is Dialog, then Hub, then two fragments; lHigh sits at y=100 and lLow at y=300.
      var lDialog = Node<Dialog>(lStory, 0);
      var lHub = Node<Hub>(lStory, 0);
      var lLow = Node<FlowFragment>(lStory, 300);
      var lHigh = Node<FlowFragment>(lStory, 100);
      Connect(lStory, lDialog.OutputPins[0], lHub.InputPins[0]);
      Connect(lStory, lHub.OutputPins[0], lLow.InputPins[0]);
      Connect(lStory, lHub.OutputPins[0], lHigh.InputPins[0]);

      // ResolvePin passes through the hub to the fragments. Results come sorted by position, so
      // lHigh (y=100) precedes lLow (y=300), and the hub appears inside the first path rather than
      // as a target.
      var lTargets = FlowPaths.ResolvePin(lDialog.OutputPins[0]);
      Assert.Equal(new BaseModel[] { lHigh, lLow }, lTargets.Select(t => t.Path.Last().Model));
      Assert.Contains(lTargets[0].Path, r => r.Model == lHub);

      // With depth 100 and no filter, the successors include the dialog itself, the hub and both
      // fragments once pins and connections are filtered out. Both sides are sorted by id, because
      // the order is not asserted.
      Assert.Equal(new BusinessModel[] { lDialog, lHub, lLow, lHigh }.OrderBy(m => m.Id), FlowPaths.GetSuccessors(lDialog, 100, null).Where(m => m is ConnectableModel).OrderBy(m => m.Id));

      // A jump aimed at lLow's input pin makes lOther, which feeds the jump, a source of that pin
      // alongside the dialog reached through the hub.
      var lJump = Node<Jump>(lStory, 0);
      lJump.Target = ModelDependencyHelper.CreateGenericModelDependency(lJump, lLow);
      lJump.TargetPinReference = new ObservablePinReference(lLow.InputPins[0]);
      var lOther = Node<FlowFragment>(lStory, 0);
      Connect(lStory, lOther.OutputPins[0], lJump.InputPins[0]);
      Assert.Equal(new[] { lJump }, FlowPaths.GetReferencingJumpsIterator(lLow.InputPins[0]));
      Assert.Equal(new BaseModel[] { lDialog, lOther }.OrderBy(m => m.Id), FlowPaths.ResolvePin(lLow.InputPins[0]).Select(t => t.Path.Last().Model).OrderBy(m => m.Id));
    }

    [Fact]
    public void TraversalEmitterEntersPinsOnlyWhenAsked()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lDialog = Node<Dialog>(Story(lProject), 0);
      // With EmitterOptions.All the traversal includes the dialog's pins. With options 0 the
      // dialog is still emitted but its pins are not.
      var lAll = new OdtTraversalEmitter(EmitterOptions.All).Emit(Story(lProject)).ToList();
      Assert.Contains(lDialog.InputPins[0], lAll);
      Assert.Contains(lDialog.OutputPins[0], lAll);
      var lNone = new OdtTraversalEmitter(0).Emit(Story(lProject)).ToList();
      Assert.Contains(lDialog, lNone);
      Assert.DoesNotContain(lDialog.OutputPins[0], lNone);
    }
    [Fact]
    public void PreviewImageViewBoxResetsWhenTheAssetChanges()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lAsset = Add<Asset>(lProject.Children.OfType<AssetsFolder>().Single(), a => a.PreviewImageViewBox = new Rect(5, 5, 50, 50));
      var lDialog = AddDialog(Story(lProject), "D");
      // While the mode is Custom, the dialog's own box (1, 2, 30, 40) is what
      // GetPreviewImageViewBox returns.
      lDialog.PreviewImageAsset = ModelDependencyHelper.CreateAssetModelDependency(lDialog);
      lDialog.PreviewImageViewBoxMode = PreviewImageViewBoxModes.Custom;
      lDialog.PreviewImageViewBox = new Rect(1, 2, 30, 40);
      Assert.Equal(new Rect(1, 2, 30, 40), lDialog.GetPreviewImageViewBox());

      // Assigning an asset switches the mode to FromAssetDefinition and zeroes the dialog's own
      // box, so the effective box becomes the asset's (5, 5, 50, 50).
      lDialog.PreviewImageAsset.CurrentModel = new ModelReference<BaseModel>(lAsset);
      Assert.Equal(PreviewImageViewBoxModes.FromAssetDefinition, lDialog.PreviewImageViewBoxMode);
      Assert.Equal(new Rect(0, 0, 0, 0), lDialog.PreviewImageViewBox);
      Assert.Equal(lAsset.Id, ElravoPreviewImageContainerHelper.GetPreviewImageAssetId(lDialog));
      Assert.Equal(new Rect(5, 5, 50, 50), lDialog.GetPreviewImageViewBox());   // the asset's own box
    }

    [Fact]
    public void CustomExportRuleSetsHoldPackagesAndLayouts()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      // A RuleSetsFolder always takes the fixed id RuleSetsFolder.sId.
      var lFolder = Add<RuleSetsFolder>(lProject);
      Assert.Equal(RuleSetsFolder.sId, lFolder.Id);
      var lRuleSet = Add<RuleSet>(lFolder, r => r.DisplayName = "Xml");
      var lPackage = ModelGenerator.Make<Package>(lRuleSet, p => p.DisplayName = "Dialogs");
      lRuleSet.Packages.Add(lPackage);
      lRuleSet.DataLayout = ModelGenerator.Make<ObjectDataLayout>(lRuleSet);
      var lType = ModelGenerator.Make<TypeLayout>(lRuleSet.DataLayout);
      lRuleSet.DataLayout.TypeLayouts.Add(lType);
      lType.TypePropertyLayouts.Add(ModelGenerator.Make<TypePropertyLayout>(lType));

      Assert.Equal("Xml", lRuleSet.DisplayName);
      Assert.True(lRuleSet.LocalizedStrings.ContainsKey("DisplayName"));
      Assert.Equal("Dialogs", lPackage.DisplayName);
      Assert.Same(lRuleSet, lPackage.Parent);
      Assert.Contains(lPackage, ModelRepository.Instance.GetModels<Package>());
      // Single holds only if the new project brings no TypePropertyLayout of its own, leaving the
      // one made here.
      Assert.Single(ModelRepository.Instance.GetModels<TypePropertyLayout>());
    }

    [Fact]
    public void TraitHelpersTellTraitKindsAndWalkTheTemplateFeatures()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lTM = TraitManager.Instance;
      var lMain = ModelRepository.Instance.GetModels<ModelTemplate>().Last(t => t.TechnicalName == "DefaultMainCharacterTemplate");
      var lActors = lProject.Children.OfType<ActorsFolder>().Single();
      var lEntity = ModelGenerator.Make<Entity>(lActors);
      lActors.DoInCustodianMode(f => f.Children.Add(lEntity));
      Custodians.Instance.ActivateModel(lEntity);
      lTM.SwitchModelTemplate(lMain, lEntity);

      // The entity's feature storage yields the template's features in the same order.
      Assert.Equal(lMain.Features, lEntity.FeatureStorage.GetTemplateFeatureIterator());
      Assert.Equal("DefaultBasicCharacterFeature", lMain.Features[0].GetCmtTechnicalName());
      var lHome = lTM.GetHomeFeature(lMain.Features[0]);
      // Two feature traits are created on the home feature of the template's first feature, from
      // the enum and number basic traits, at rows 7 and 8.
      var lEnum = lTM.CreateFeatureTrait(lHome, ModelRepository.Instance.GetModel<TraitOverride>(TraitManager.BasicTraitIds.sEnumBasicTraitId), new Point(0, 7));
      var lNumber = lTM.CreateFeatureTrait(lHome, ModelRepository.Instance.GetModel<TraitOverride>(TraitManager.BasicTraitIds.sNumberBasicTraitId), new Point(0, 8));
      Assert.True(lEnum.IsEnumeration());
      Assert.False(lNumber.IsEnumeration());
      Assert.False(lNumber.IsReferenceTrait());
      Assert.False(ModelRepository.Instance.GetModel<TraitOverride>(TraitManager.BasicTraitIds.sNumberBasicTraitId).IsExportable());  // basic traits never

      var lAge = lMain.Features.SelectMany(f => f.Traits).Single(t => lTM.GetResolvedMetaData<string>(t, "TechnicalName", TraitOverrideMetaData.MetaDataTypes.Value) == "Age");
      lTM.OverrideTraitDataValue(lEntity, new ModelReference<TraitOverride>(lTM.GetHomeFeatureTrait(lAge)), 42.0);
      Assert.True(Text("42", SearchTextIn.FeatureValues).IsMatch(lEntity));     // the text search over trait values
      Assert.False(Text("43", SearchTextIn.FeatureValues).IsMatch(lEntity));
    }

    [Fact]
    public void ScriptsAreSearchedInDesignFormAndBrokenOnesAreConflicts()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lPin = Node<FlowFragment>(Story(lProject), 0).InputPins[0];                  // a condition
      var lFilter = new FindConflictsFilter { SearchIn = SearchConflictsIn.BrokenScript };
      lFilter.Initialize();
      // "1 == 2" parses, so it is not a broken script, and its text is searchable as
      // ScriptingCode. The unbalanced "1 == (2" is reported as a conflict.
      lPin.Expression = "1 == 2";
      Assert.True(Text("== 2", SearchTextIn.ScriptingCode).IsMatch(lPin));
      Assert.False(lFilter.IsMatch(lPin));
      lPin.Expression = "1 == (2";
      Assert.True(lFilter.IsMatch(lPin));
    }
  }
}
