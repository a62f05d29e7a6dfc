/*
 * Exercises the scripting manager on a new project. Helpers create namespaces, variables and
 * scripts the way the model framework expects: make the model, attach it in custodian mode,
 * activate it, and finish chaining. The tests cover name validation and uniqueness, change events
 * and the variable checksum. They also cover conversion between the braced storage form and the
 * readable design form, error codes with character positions, and rename refactoring that rewrites
 * stored scripts. The last test checks that the project setting for built-in script support
 * triggers rebuilds of the engine copy. Error reduces a scripting error to "Id@index" so the
 * expected results can be compared as short strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.Editor.Scripting;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.Scripting;
using Xunit;
using ZenreLio.General;
using ZenreLio.Journeys;
using ZenreLio.Scripting;
using ZenreLio.Story;

namespace ZenreLio.Tests.Scripting
{
  /// <summary>Global variables, scripts, refactoring and the script support switch, on a new project.</summary>
  public class ScriptingTests
  {
    private static ScriptingManager Sm { get { return ScriptingManager.Instance; } }

    /// <summary>
    /// Make runs aInit, the model is then added to the parent's Children in custodian mode and
    /// activated, and chaining is finished only once it sits in the tree.
    /// </summary>
    private static T Add<T>(HierarchicalModel aParent, Action<T> aInit = null) where T : HierarchicalModel
    {
      var lModel = ModelGenerator.Make<T>(aParent, aInit);
      aParent.DoInCustodianMode(p => p.Children.Add(lModel));
      Custodians.Instance.ActivateModel(lModel);
      ModelRepository.Instance.ChainingFinished(lModel);
      return lModel;
    }

    private static Namespace AddNamespace(string aName)
    {
      var lFolder = ModelRepository.Instance.GetModel<GlobalVariablesFolder>(GlobalVariablesFolder.sId);
      var lNs = Add<Namespace>(lFolder);
      lNs.ScriptingName = aName;
      return lNs;
    }

    private static Variable AddVariable(Namespace aNs, string aName, VariableType aType, object aDefault)
    {
      // Unlike Add, a variable goes into its namespace's Variables list, from inside the Make
      // callback; its name, type and default are assigned after chaining.
      var lVar = ModelGenerator.Make<Variable>(aNs, v => aNs.DoInCustodianMode(n => n.Variables.Add(v)));
      Custodians.Instance.ActivateModel(lVar);
      ModelRepository.Instance.ChainingFinished(lVar);
      lVar.ScriptingName = aName;
      lVar.DataType = aType;
      lVar.DefaultValue = aDefault;
      return lVar;
    }

    private static T AddScript<T>(string aDesignForm) where T : HierarchicalModel, IModelWithExpression
    {
      // Scripts sit in the story folder; StoreScript takes the design form and saves the storage
      // form into the model's Expression.
      var lModel = Add<T>(ModelRepository.Instance.GetModel<StoryFolder>(StoryFolder.sId));
      Sm.StoreScript(lModel, aDesignForm);
      return lModel;
    }

    /// <summary>The error as its localization id names it (no texts are loaded, so the id comes back).</summary>
    private static string Error(string aDesignForm, ExpressionType aType)
    {
      var lError = Sm.GetFirstScriptingErrorOn(aDesignForm, aType, true);
      // The fifth dot-separated part of the message id is the error name, so an unknown namespace
      // at the start becomes "UnknownNamespace@0".
      return lError == ScriptingErrorInfo.NoError ? "NoError" : lError.ErrorMessage.Split('.')[4] + "@" + lError.CharIndex;
    }

    [Fact]
    public void GlobalVariablesAreValidatedUniqueReportedAndChecksummed()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lFolder = ModelRepository.Instance.GetModel<GlobalVariablesFolder>(GlobalVariablesFolder.sId);
      Assert.Same(lProject, lFolder.Parent);
      var lGame = AddNamespace("Game");
      var lCount = AddVariable(lGame, "count", VariableType.Integer, 0);
      var lFlag = AddVariable(lGame, "flag", VariableType.Boolean, false);
      var lOther = AddNamespace("Other");
      AddVariable(lOther, "count", VariableType.Integer, 1);                // same name in another namespace
      Assert.Equal(new[] { "Game", "Other" }, Sm.GetAllNamespaces().Select(n => n.ScriptingName).OrderBy(n => n));

      // Namespace names are compared without regard to case, so "game" clashes with "Game".
      Assert.Throws<CustodianHelpers.NameNotUniqueException>(() => lOther.ScriptingName = "game");
      Assert.Throws<CustodianHelpers.NameNotUniqueException>(() => lFlag.ScriptingName = "count");
      // A name starting with a digit is not a valid identifier.
      Assert.Throws<CustodianHelpers.NoValidTechnicalIdentifierException>(() => lFlag.ScriptingName = "2nd");
      Assert.False(ScriptingManager.EnsureValidScriptingName("new", lFlag, false));   // a reserved word
      // The rejected renames left the old name in place.
      Assert.Equal("flag", lFlag.ScriptingName);

      var lJourney = Add<Journey>(ModelRepository.Instance.GetModels<JourneysFolder>().First(f => f.Parent == lProject));
      SimulationManager.Instance.CreateVariableSnapshotForNewJourney(lJourney);    // snapshots "Game" and "Other"
      lOther.ScriptingName = "Third";
      lGame.ScriptingName = "Other";                                              // only the snapshot has that name now
      // Namespaces held only by the journey snapshot are not listed, so "Other" here is the
      // renamed "Game".
      Assert.Equal(new[] { "Other", "Third" }, Sm.GetAllNamespaces().Select(n => n.ScriptingName).OrderBy(n => n));
      // Names are checked against the live namespaces: "Other.flag" now resolves, while
      // "Game.flag" fails at index 0, where the namespace name starts.
      Assert.Equal("NoError", Error("Other.flag", ExpressionType.Condition));
      Assert.Equal("UnknownNamespace@0", Error("Game.flag", ExpressionType.Condition));

      var lEvents = new List<string>();
      // The context's scripting name is empty when there is no context, which gives the trailing
      // space in "FullRebuild ".
      EventHandler lHandler = (s, e) => lEvents.Add(((VariableChangeEventArgs)e).EventType + " " + (((VariableChangeEventArgs)e).Context as IModelWithScriptingName)?.ScriptingName);
      Sm.GlobalVariablesModified += lHandler;
      try
      {
        AccessHelper.AddNamespace(lGame);
        AccessHelper.AddVariable(lCount);
        // While the handle is alive the set and the release raise no events of their own;
        // disposing it raises a single FullRebuild.
        using (Sm.CreateSuppressionHandle())
        {
          AccessHelper.SetVariable(lCount, 4);
          AccessHelper.ReleaseVariable(lFlag);
        }
      }
      finally
      {
        // The manager is a shared singleton, so the handler is removed in finally to keep it from
        // collecting events in later tests.
        Sm.GlobalVariablesModified -= lHandler;
      }
      Assert.Equal(new[] { "NamespaceAdded Other", "VariableAdded count", "FullRebuild " }, lEvents);

      // The checksum is computed from the current variables: changing the default changes it,
      // restoring the default gives the same value back, and changing a data type changes it
      // again.
      uint lCrc = Sm.VariableCrc;
      lCount.DefaultValue = 5;
      Assert.NotEqual(lCrc, Sm.VariableCrc);
      lCount.DefaultValue = 0;
      Assert.Equal(lCrc, Sm.VariableCrc);
      lFlag.DataType = VariableType.Integer;
      Assert.NotEqual(lCrc, Sm.VariableCrc);
    }

    [Fact]
    public void ScriptsAreStoredInStorageFormReadInDesignFormAndChecked()
    {
      ZenreLio.Example.Program.NewProject();
      var lGame = AddNamespace("Game");
      AddVariable(lGame, "count", VariableType.Integer, 0);
      AddVariable(lGame, "flag", VariableType.Boolean, false);

      var lCondition = AddScript<Condition>("Game.count > 2 && !Game.flag");
      // The storage form wraps each namespace and variable name in braces, while operators and
      // literals stay unchanged.
      Assert.Equal("{Game}.{count} > 2 && !{Game}.{flag}", lCondition.Expression);
      Assert.Equal("Game.count > 2 && !Game.flag", Sm.ConvertScriptToDesignForm(lCondition));
      Assert.Same(ScriptingErrorInfo.NoError, Sm.GetFirstScriptingErrorOn(lCondition));
      // The line comment and the newline survive both conversions.
      var lOutcome = AddScript<Outcome>("Game.count += 1; // more\nGame.flag = Game.count >= 3");
      Assert.Equal("{Game}.{count} += 1; // more\n{Game}.{flag} = {Game}.{count} >= 3", lOutcome.Expression);
      Assert.Equal("Game.count += 1; // more\nGame.flag = Game.count >= 3", Sm.ConvertScriptToDesignForm(lOutcome));
      Assert.False(Sm.HasScriptingErrors(lOutcome));

      // Indices point at the start of the whole reference: in "Game.count > 2 && Game.cnt" the bad
      // "Game.cnt" starts at 18.
      Assert.Equal("UnknownVariable@18", Error("Game.count > 2 && Game.cnt", ExpressionType.Condition));
      Assert.Equal("UnknownNamespace@0", Error("Gam.count > 2", ExpressionType.Condition));
      Assert.Equal("WrongType@0", Error("Game.count && Game.flag", ExpressionType.Condition));
      // In "Game.count = 2" the "=" is at 11; a condition may not assign.
      Assert.Equal("AssignmentInCondition@11", Error("Game.count = 2", ExpressionType.Condition));
      Assert.Equal("InvalidConditionExpression@0", Error("Game.count + 1", ExpressionType.Condition));
      Assert.Equal("MismatchBraces@0", Error("(Game.count > 2", ExpressionType.Condition));
      // Here the stray ")" at 14 is reported, while an unclosed "(" is reported where it opens, at
      // 0.
      Assert.Equal("MismatchBraces@14", Error("Game.count > 2)", ExpressionType.Condition));
      Assert.Equal("TypeCannotBeUsedHere@0", Error("Game.flag += 1", ExpressionType.Outcome));
      Assert.Equal("WrongType@0", Error("Game.count = true", ExpressionType.Outcome));
      Assert.Equal("NoInstruction@0", Error("Game.count", ExpressionType.Outcome));
      // The second "=" in "Game.count = Game.count = 1" sits at 24.
      Assert.Equal("NoChainedAssignments@24", Error("Game.count = Game.count = 1", ExpressionType.Outcome));

      // StoreScript accepts faulty text, and HasScriptingErrors then reports it.
      Sm.StoreScript(lCondition, "Game.count > 2 && Game.cnt");
      Assert.True(Sm.HasScriptingErrors(lCondition));
    }

    [Fact]
    public void RenamingRewritesScriptsAndDeletingLeavesStrayReferences()
    {
      ZenreLio.Example.Program.NewProject();
      var lGame = AddNamespace("Game");
      var lCount = AddVariable(lGame, "count", VariableType.Integer, 0);
      var lFlag = AddVariable(lGame, "flag", VariableType.Boolean, false);
      var lOther = AddNamespace("Other");
      AddVariable(lOther, "count", VariableType.Integer, 0);
      var lCondition = AddScript<Condition>("Game.count > 2 && Game.flag");
      var lOutcome = AddScript<Outcome>("Other.count = Game.count");
      var lUntouched = AddScript<Condition>("Other.count > 2");

      // Only scripts naming Game.count are found; lUntouched uses Other.count, a different
      // variable with the same name. Both lists are sorted by Id so the order of the results does
      // not matter.
      var lCandidates = RefactoringHelper.FindReferencingModels(lCount, "visits", null, false);
      Assert.Equal(new IModelWithExpression[] { lCondition, lOutcome }.OrderBy(m => ((BaseModel)m).Id), lCandidates.OrderBy(m => ((BaseModel)m).Id));
      lCount.ScriptingName = "visits";
      // The model is renamed before Refactor, and the map goes from the old qualified name to the
      // new variable name only.
      RefactoringHelper.Refactor(lCandidates, null, null, new Dictionary<string, string> { { "Game.count", "visits" } });
      Assert.Equal("Game.visits > 2 && Game.flag", Sm.ConvertScriptToDesignForm(lCondition));
      Assert.Equal("Other.count = Game.visits", Sm.ConvertScriptToDesignForm(lOutcome));

      lCandidates = RefactoringHelper.FindReferencingModels(lGame, "World", null, false);
      lGame.ScriptingName = "World";
      RefactoringHelper.Refactor(lCandidates, null, new Dictionary<string, string> { { "Game", "World" } }, null);
      // The storage form now carries the new namespace name in braces.
      Assert.Equal("{World}.{visits} > 2 && {World}.{flag}", lCondition.Expression);
      Assert.Equal("Other.count = World.visits", Sm.ConvertScriptToDesignForm(lOutcome));
      Assert.Equal("Other.count > 2", Sm.ConvertScriptToDesignForm(lUntouched));
      Assert.False(Sm.HasScriptingErrors(lCondition));

      // a live variable has no stray references; onlyStray=false finds every reference
      Assert.Empty(RefactoringHelper.FindReferencingModelsAsync(lFlag, null, true));
      Assert.Equal(new IModelWithExpression[] { lCondition }, RefactoringHelper.FindReferencingModelsAsync(lFlag, null, false));
      // The list overload finds no stray references either, since flag still exists.
      Assert.Empty(RefactoringHelper.FindReferencingModelsAsync(new List<IModelWithScriptingName> { lFlag }, true));

      // Removing flag straight from the namespace leaves the condition's reference in place.
      lGame.DoInCustodianMode(n => n.Variables.Remove(lFlag));
      Assert.True(Sm.HasMatchingVariable(lCondition, "World.flag", true));
      // "World.flag" starts at 20 in "World.visits > 2 && World.flag".
      Assert.Equal("UnknownVariable@20", Error(Sm.ConvertScriptToDesignForm(lCondition), ExpressionType.Condition));
    }

    [Fact]
    public void BuiltInScriptSupportFollowsTheProjectSettings()
    {
      ZenreLio.Example.Program.NewProject();
      var lGame = AddNamespace("Game");
      AddVariable(lGame, "count", VariableType.Integer, 3);
      AddScript<Condition>("Game.count > 2");                                      // listens to the change events
      var lSettings = ModelRepository.Instance.GetModels<ProjectSettingsFlow>().Single();
      Assert.True(Sm.UseBuiltInScriptSupport);
      // This fills the engine from the model, and the next line then moves the engine's value away
      // from the default 3.
      Sm.AssureValidRepositoryCache();
      global::Access.Expresso.SetVariable("Game.count", 8);

      var lEvents = new List<VariableChangeType>();
      EventHandler lHandler = (s, e) => lEvents.Add(((VariableChangeEventArgs)e).EventType);
      Sm.GlobalVariablesModified += lHandler;
      try
      {
        // Switching support off and then on again raises one FullRebuild each, as the assertion
        // after finally expects.
        lSettings.BuiltInScriptSupport = false;
        Assert.False(Sm.UseBuiltInScriptSupport);
        lSettings.BuiltInScriptSupport = true;
        Assert.True(Sm.UseBuiltInScriptSupport);
      }
      finally
      {
        Sm.GlobalVariablesModified -= lHandler;
      }
      Assert.Equal(new[] { VariableChangeType.FullRebuild, VariableChangeType.FullRebuild }, lEvents.ToArray());
      Sm.AssureValidRepositoryCache();                                              // the engine copy is rebuilt from the defaults
      // The 8 set directly in the engine is gone, since the rebuild took the default from the
      // model.
      Assert.Equal(3, global::Access.Expresso.GetVariable("Game.count").AsInteger);
    }
  }
}
