/*
 * Tests the journey simulation against a small flow that each test builds fresh. MakeFlow creates
 * an example project and a globals namespace with a unique name holding the integer gold. It adds
 * a fragment whose output pin adds 10 to gold and a condition with two output pins, then makes a
 * journey and snapshots the variables. AddPoint and Walk append journey points and set each
 * point's IdxInJourney from the current count, so points must be added in path order. Gold and
 * GoldChanged read the tuple a point records under gold's id. Each test then reevaluates the whole
 * journey, one point, a path or a sub-expression and checks the recorded values, exit validity and
 * inconclusive or erroneous steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Elravo.Editor.Journeys;
using Elravo.Editor.Scripting;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Locking;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Utils;
using Elravo.Wpf.Framework.Commands;
using Xunit;
using ZalreZo.Manifests;
using ZenreLio.General;
using ZenreLio.Journeys;
using ZenreLio.Scripting;
using ZenreLio.Story;

namespace ZenreLio.Tests.Story
{
  /// <summary>A flow: fragment F (out pin: gold += 10), condition C (gold > 5) with exits 0 (true) and 1 (false), over Game.gold:int=0.</summary>
  public class JourneySimulationTests : IDisposable
  {
    public void Dispose() { OrderManager.Instance.Reset(); }      // no undo history left for later tests

    private Project mProject;
    private FlowFragment mFragment;
    private Condition mCondition;
    private Journey mJourney;
    private Variable mGold;
    /// <summary>
    /// Shared by every instance; xUnit builds a new instance for each test, so the tests get the
    /// names Game1, Game2 and so on.
    /// </summary>
    private static int sRun;
    private readonly string mNs = "Game" + ++sRun;          // the globals of earlier tests' projects stay in the repository

    /// <summary>
    /// Rewrites every "Game." in a script to this test's namespace; with mNs "Game3", "Game.gold
    /// &gt; 5" becomes "Game3.gold &gt; 5".
    /// </summary>
    private string S(string aScript) { return aScript.Replace("Game.", mNs + "."); }

    /// <summary>
    /// Creates a model under aParent, puts it in the parent's Children in custodian mode, activates
    /// its custodians and reports its chaining finished, in that order, before returning it.
    /// </summary>
    private static T Add<T>(HierarchicalModel aParent, Action<T> aInit = null) where T : HierarchicalModel
    {
      var lModel = ModelGenerator.Make<T>(aParent, aInit);
      aParent.DoInCustodianMode(p => p.Children.Add(lModel));
      Custodians.Instance.ActivateModel(lModel);
      ModelRepository.Instance.ChainingFinished(lModel);
      return lModel;
    }

    /// <summary>
    /// Pins go into InputPins or OutputPins instead of Children and get no custodian activation; a
    /// script is stored only when one is given, after S rewrites it.
    /// </summary>
    private Pin AddPin(ConnectableModel aNode, bool aOutput, string aScript = null)
    {
      var lPin = ModelGenerator.Make<Pin>(aNode);
      aNode.DoInCustodianMode(n => (aOutput ? n.OutputPins : n.InputPins).Add(lPin));
      ModelRepository.Instance.ChainingFinished(lPin);
      if (aScript != null)
        ScriptingManager.Instance.StoreScript(lPin, S(aScript));
      return lPin;
    }

    private void MakeFlow()
    {
      mProject = ZenreLio.Example.Program.NewProject();
      var lGlobals = ModelRepository.Instance.GetModel<GlobalVariablesFolder>(GlobalVariablesFolder.sId);
      var lNs = Add<Namespace>(lGlobals, n => n.ScriptingName = mNs);
      // The variable joins the namespace's Variables inside the init action; its name, type and
      // default are set only after chaining is reported finished.
      mGold = ModelGenerator.Make<Variable>(lNs, v => lNs.DoInCustodianMode(n => n.Variables.Add(v)));
      ModelRepository.Instance.ChainingFinished(mGold);
      mGold.ScriptingName = "gold";
      mGold.DataType = VariableType.Integer;
      mGold.DefaultValue = 0;

      var lStory = ModelRepository.Instance.GetModel<StoryFolder>(StoryFolder.sId);
      mFragment = Add<FlowFragment>(lStory);
      AddPin(mFragment, true, "Game.gold = Game.gold + 10;");
      mCondition = Add<Condition>(lStory);
      ScriptingManager.Instance.StoreScript(mCondition, S("Game.gold > 5"));
      AddPin(mCondition, true);
      AddPin(mCondition, true);

      // Picks this project's journeys folder, because models of earlier tests' projects stay in
      // the repository.
      var lJourneys = ModelRepository.Instance.GetModels<JourneysFolder>().First(f => f.Parent == mProject);
      mJourney = Add<Journey>(lJourneys);
      // Taken after gold exists, so the snapshot holds it; GoldId depends on that.
      SimulationManager.Instance.CreateVariableSnapshotForNewJourney(mJourney);
    }

    private JourneyPoint AddPoint(BusinessModel aModel, JourneyPointTypes aType)
    {
      var lPoint = ModelGenerator.Make<JourneyPoint>(mJourney, p =>
      {
        p.ModelReference = new ObservableModelReferenceCachingDisplaynameAndType<BusinessModel>(aModel);
        p.JourneyPointType = aType;
        // The count before the add, so the first point gets 0, the second 1, and so on.
        p.IdxInJourney = mJourney.JourneyPoints.Count;
      });
      mJourney.DoInCustodianMode(j => j.JourneyPoints.Add(lPoint));
      ModelRepository.Instance.ChainingFinished(lPoint);
      return lPoint;
    }

    /// <summary>
    /// Single throws unless the journey snapshot holds exactly one entry for gold, so every Gold or
    /// GoldChanged call also checks the snapshot.
    /// </summary>
    private ulong GoldId { get { return SimulationManager.Instance.GetJourneySnapshotVariables(mJourney).Single(v => v.ReferenceId == mGold.Id).ReferenceId; } }

    /// <summary>
    /// Item1 is gold's value at the point; Item2, read by GoldChanged, says whether the point
    /// changed it.
    /// </summary>
    private object Gold(JourneyPoint aPoint) { return aPoint.CurrentValues[GoldId].Item1; }

    private bool GoldChanged(JourneyPoint aPoint) { return aPoint.CurrentValues[GoldId].Item2; }

    /// <summary>Points: F, F.out (gold += 10), C, C.exit(aExit).</summary>
    private List<JourneyPoint> Walk(int aExit)
    {
      // Exit 0 is the condition's true exit and exit 1 its false exit.
      return new List<JourneyPoint>
      {
        AddPoint(mFragment, JourneyPointTypes.FlowFragment),
        AddPoint(mFragment.OutputPins[0], JourneyPointTypes.Pin),
        AddPoint(mCondition, JourneyPointTypes.ConditionNode),
        AddPoint(mCondition.OutputPins[aExit], JourneyPointTypes.Pin),
      };
    }

    [Fact]
    public void JourneyEvaluationRecordsValuesChangesAndValidExits()
    {
      MakeFlow();
      var lPoints = Walk(1);

      SimulationManager.Instance.ReevalauateJourney(mJourney);

      // Trace: F starts at 0, its out pin adds 10, and C and the exit carry 10 on; only the pin
      // changes gold.
      Assert.Equal(new object[] { 0, 10, 10, 10 }, lPoints.Select(Gold).ToArray());
      Assert.Equal(new[] { false, true, false, false }, lPoints.Select(GoldChanged).ToArray());
      Assert.False(lPoints[3].IsValidPath);                                  // gold > 5 holds: the false exit is invalid

      // After the removal three points remain, so the true exit added next gets IdxInJourney 3.
      mJourney.DoInCustodianMode(j => j.JourneyPoints.Remove(lPoints[3]));
      var lTrueExit = AddPoint(mCondition.OutputPins[0], JourneyPointTypes.Pin);
      SimulationManager.Instance.ReevalauateJourney(mJourney);
      Assert.True(lTrueExit.IsValidPath);

      // A script that cannot parse; only point 1 is repopulated, and it reports script errors.
      ScriptingManager.Instance.StoreScript(mFragment.OutputPins[0], S("Game.gold = ;"));
      SimulationManager.Instance.PopuplateNewJourneyPoint(mJourney, lPoints[1]);
      Assert.True(lPoints[1].HasScriptErrors);
    }

    [Fact]
    public void AStepThroughAPinWithNoConditionIsValid()
    {
      MakeFlow();
      var lTarget = Add<FlowFragment>((StoryFolder)mFragment.Parent);
      var lOpen = AddPin(lTarget, false);                                    // an input pin with no condition
      Walk(0);
      // The step after exit 0 lands on an input pin that has no script.
      var lAtOpen = AddPoint(lOpen, JourneyPointTypes.Pin);

      SimulationManager.Instance.ReevalauateJourney(mJourney);
      Assert.True(lAtOpen.IsValidPath);
    }

    [Fact]
    public void AddedStepIsEvaluatedAndBranchesArePredicted()
    {
      MakeFlow();
      var lStart = AddPoint(mFragment, JourneyPointTypes.FlowFragment);
      // Each point is populated right after it is added, before the next one exists.
      SimulationManager.Instance.PopuplateNewJourneyPoint(mJourney, lStart);
      var lOut = AddPoint(mFragment.OutputPins[0], JourneyPointTypes.Pin);
      SimulationManager.Instance.PopuplateNewJourneyPoint(mJourney, lOut);
      Assert.Equal(10, Gold(lOut));
      Assert.True(GoldChanged(lOut));

      var lAtCondition = AddPoint(mCondition, JourneyPointTypes.ConditionNode);
      // Reevaluating from lOut also fills the condition point added after it, which carries gold
      // 10.
      SimulationManager.Instance.ReevaluateJourneyAt(lOut);
      Assert.Equal(10, Gold(lAtCondition));

      var lStory = (StoryFolder)mFragment.Parent;
      var lTarget = Add<FlowFragment>(lStory);
      // The gate opens only when gold exceeds 50, which the value 10 here never reaches.
      var lGate = AddPin(lTarget, false, "Game.gold > 50");
      var lPaths = new List<List<ModelReference<BusinessModel>>>();
      // Each exit gets its own connection to the gate; each path lists the exit, its connection
      // and the gate.
      foreach (var lExit in mCondition.OutputPins.ToList())
      {
        var lConnection = Add<Connection>(lStory, c => { c.SourcePin = new ModelReference<Pin>(lExit); c.TargetPin = new ModelReference<Pin>(lGate); });
        lPaths.Add(new List<ModelReference<BusinessModel>> { new ModelReference<BusinessModel>(lExit), new ModelReference<BusinessModel>(lConnection), new ModelReference<BusinessModel>(lGate) });
      }
      bool lInconclusive = false;
      // Take(2) leaves out the gate, so only the exit is tested: at gold 10, exit 0 (true) holds
      // and exit 1 (false) fails.
      Assert.True(SimulationManager.Instance.EvaluateFlowPath(mJourney, mCondition, lAtCondition, lPaths[0].Take(2), ref lInconclusive));
      Assert.False(SimulationManager.Instance.EvaluateFlowPath(mJourney, mCondition, lAtCondition, lPaths[1].Take(2), ref lInconclusive));

      // This action walks the whole path for exit 0, gate included.
      var lAction = new JourneyPointAction(JourneyActionTypes.Next, lTarget, lPaths[0], JourneyPointTypes.FlowFragment, 0, true);
      SimulationManager.Instance.EvaluateJourneyActions(mJourney, lAtCondition, new List<JourneyPointAction> { lAction });
      Assert.Equal(lGate.Id, lAction.FirstFalseModelOnPath.Id);               // gold = 10: the target's condition pin fails
      Assert.False(lAction.IsInconclusivePath);
      // The condition itself is true at gold 10.
      Assert.True(SimulationManager.Instance.EvaluateModelOnSnapshot(mJourney, lAtCondition, mCondition));
    }

    [Fact]
    public void UnknownFunctionsMakeAStepInconclusiveUntilValuesAreSupplied()
    {
      MakeFlow();
      // The function bonus is not known, so the pin's result cannot be computed.
      ScriptingManager.Instance.StoreScript(mFragment.OutputPins[0], S("Game.gold = bonus();"));
      var lPoints = Walk(0);
      foreach (var lPoint in lPoints)
        SimulationManager.Instance.PopuplateNewJourneyPoint(mJourney, lPoint);

      Assert.True(lPoints[1].IsInconclusive);
      Assert.Equal(new[] { "bonus" }, lPoints[1].MissingMethodNames.ToArray());

      // The script assigns rather than adds, so supplying 7 gives gold 7, and the later points are
      // updated too.
      SimulationManager.Instance.SupplyMissingMethodValue(lPoints[1], "bonus", 7);
      Assert.False(lPoints[1].IsInconclusive);
      Assert.Empty(lPoints[1].MissingMethodNames);
      Assert.Equal(7, Gold(lPoints[1]));
      Assert.True(lPoints[3].IsValidPath);                                   // 7 > 5 on the later steps too: the true exit holds

      // Clearing the supplied value restores the inconclusive state and empties the stored return
      // values.
      SimulationManager.Instance.ClearReturnValues(lPoints[1]);
      Assert.True(lPoints[1].IsInconclusive);
      Assert.Equal(new[] { "bonus" }, lPoints[1].MissingMethodNames.ToArray());
      Assert.Empty(lPoints[1].ExpressionMethodReturnValues);
    }

    [Fact]
    public void FalseSubExpressionsOfAConditionAreFound()
    {
      MakeFlow();
      var lPoints = Walk(0);
      SimulationManager.Instance.ReevalauateJourney(mJourney);

      // The journey overload evaluates at the start, where gold is 0: "gold > 5" fails at
      // character 0, and the expression stops there.
      var lAtStart = SimulationManager.Instance.FindFalseExpressionsTokens(mJourney, S("Game.gold > 5 && Game.gold < 20"));
      Assert.Equal(new uint[] { 0 }, lAtStart.Select(c => c.CharIdx).ToArray());                   // gold = 0 at the start

      // This overload evaluates before point 2, where gold is 10: "gold > 5" holds and "gold < 8"
      // fails, so the false token begins after the first line.
      var lAfter = SimulationManager.Instance.FindFalseExpressionsTokens(lPoints[2], S("Game.gold > 5 &&\r\nGame.gold < 8"));
      // The length is taken after S because the namespace name, and with it the offset, differs
      // from run to run.
      Assert.Equal(new uint[] { (uint)S("Game.gold > 5 &&\r\n").Length }, lAfter.Select(c => c.CharIdx).ToArray());                     // gold = 10 before C
      // Line numbers count from 0, so the second line is 1.
      Assert.Equal(1u, lAfter[0].LineNumber);
    }

    [Fact]
    public void JourneySnapshotsCopyTheGlobalsAndTellOverriddenVariables()
    {
      MakeFlow();
      // The default changes before a new snapshot is taken, so the snapshot copies 3.
      mGold.DefaultValue = 3;
      SimulationManager.Instance.CreateVariableSnapshotForNewJourney(mJourney);

      var lNs = mJourney.Namespaces.OfType<NamespaceSnapshot>().Single(n => n.ScriptingName == mNs);
      var lSnap = (VariableSnapshot)lNs.Variables.Single();
            Assert.Equal(mGold.Id, lSnap.ReferenceId);
      Assert.Equal(3, lSnap.DefaultValue);
      Assert.Equal(ScriptingManager.Instance.VariableCrc, mJourney.VariableSnapshotChecksum);
      Assert.False(SimulationManager.IsVariableOverriden(lSnap));

      // Overriding the snapshot's default makes evaluation start from 100, so the pin step gives
      // 100 + 10 = 110.
      lSnap.DefaultValue = 100;
      Assert.True(SimulationManager.IsVariableOverriden(lSnap));
      var lPoints = Walk(0);
      SimulationManager.Instance.ReevalauateJourney(mJourney);
      var lRow = SimulationManager.Instance.GetJourneyPointSnapshotVariables(lPoints[1]).Single(v => v.ReferenceId == mGold.Id);
      Assert.Equal(100, lRow.InitialValue);
      Assert.Equal(110, lRow.Value);
    }

    [Fact]
    public void OpeningAProjectRefreshesItsJourneys()
    {
      MakeFlow();
      Walk(1);
      // A directory unique to this run, so runs do not share files.
      string lDir = Path.Combine(Path.GetTempPath(), "journeys-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(lDir);
      ProjectStore.Save(mProject, Path.Combine(lDir, ZenreLio.Example.Program.ProjectFileName));
      try
      {
        ZenreLio.Example.Program.OpenProject(lDir);           // queues every journey on the refresh thread
        // Walk(1) gave the journey four points; Single picks it out among the journeys in the
        // repository.
        var lPoints = ModelRepository.Instance.GetModels<Journey>().Single(aJ => aJ.JourneyPoints.Count == 4).JourneyPoints;
        // The refresh runs on another thread, so this polls for up to 100 × 50 ms, or 5 s, until
        // the false exit turns invalid.
        for (int i = 0; i < 100 && lPoints[3].IsValidPath; i++)
          Thread.Sleep(50);
        Assert.False(lPoints[3].IsValidPath);                                  // gold 10 > 5: the false exit is invalid
        Assert.Contains(10, lPoints[1].CurrentValues.Values.Select(aV => aV.Item1));
      }
      finally
      {
        // Runs whether or not the assertions pass.
        ZenreLio.Assets.Manager.AssetManager.Stop();
      }
    }

    [Fact]
    public void ChangingAScriptReevaluatesTheJourneysThroughIt()
    {
      MakeFlow();
      var lPoints = Walk(0);
      SimulationManager.Instance.ReevalauateJourney(mJourney);
      // the test thread plays the editor's UI thread: interactive, its dispatcher serves the refresh thread's calls
      var lManifest = ApplicationManifest.Instance;
      // The current dispatcher is saved here and restored in the finally block, so later tests see
      // the manifest unchanged.
      var lUiDispatcher = lManifest.UiDispatcher;
      lManifest.UiDispatcher = Dispatcher.CurrentDispatcher;
      lManifest.IsInteractive = true;
      try
      {
        ScriptingManager.Instance.StoreScript(mFragment.OutputPins[0], S("Game.gold = Game.gold + 2;"));
        // The point at the changed pin updates at once: 0 + 2 = 2.
        Assert.Equal(2, Gold(lPoints[1]));
        for (int i = 0; i < 100 && lPoints[3].IsValidPath; i++)              // the background refresh: 2 > 5 fails
        {
          // The frame ends only when a background-priority item runs, so pushing it lets the
          // dispatcher first run the refresh thread's queued calls; then the loop sleeps and
          // checks again.
          var lFrame = new DispatcherFrame();
          lManifest.UiDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => lFrame.Continue = false));
          Dispatcher.PushFrame(lFrame);
          Thread.Sleep(50);
        }
      }
      finally
      {
        lManifest.IsInteractive = false;
        lManifest.UiDispatcher = lUiDispatcher;
      }
      // Once the refresh finishes, the last point carries 2, and 2 > 5 fails for the false...
      Assert.Equal(2, Gold(lPoints[3]));
      Assert.False(lPoints[3].IsValidPath);
    }
  }
}
