/*
 * Tests story models and their helpers, each test on a fresh example project. It covers how the
 * journey helper finds broken references, names points and matches actions to points, and how
 * story custodians clean dialogue texts, chain pins, renumber them and keep a jump's target
 * current. It also checks that undoing a dialogue edit back to empty text still raises
 * DisplayName, and how StoryHelper names fragments, jumps, comments and scripts. Changes records
 * property-change notifications only from the moment it subscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.Editor.Journeys;
using Elravo.Editor.Scripting;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Utils;
using Elravo.Wpf.Framework.Commands;
using Xunit;
using ZenreLio.General;
using ZenreLio.Journeys;
using ZenreLio.Journeys.Tools;
using ZenreLio.Story;
using ZenreLio.Story.Tools;

namespace ZenreLio.Tests.Story
{
  public class StoryTests : IDisposable
  {
    public void Dispose() { OrderManager.Instance.Reset(); }      // no undo history left for later tests

    private static T Add<T>(HierarchicalModel aParent, System.Action<T> aInit = null) where T : HierarchicalModel
    {
      var lModel = ModelGenerator.Make<T>(aParent, aInit);
      aParent.DoInCustodianMode(p => p.Children.Add(lModel));
      Custodians.Instance.ActivateModel(lModel);
      ModelRepository.Instance.ChainingFinished(lModel);
      return lModel;
    }

    private static Pin AddPin(ConnectableModel aNode, bool aOutput)
    {
      var lPin = ModelGenerator.Make<Pin>(aNode);
      aNode.DoInCustodianMode(n => (aOutput ? n.OutputPins : n.InputPins).Add(lPin));
      return lPin;
    }

    private static StoryFolder NewStory()
    {
      ZenreLio.Example.Program.NewProject();
      return ModelRepository.Instance.GetModel<StoryFolder>(StoryFolder.sId);
    }

    /// <summary>
    /// The returned list keeps filling as events arrive, so it holds only changes made after this
    /// call.
    /// </summary>
    private static List<string> Changes(System.ComponentModel.INotifyPropertyChanged aModel)
    {
      var lNames = new List<string>();
      aModel.PropertyChanged += (s, e) => lNames.Add(e.PropertyName);
      return lNames;
    }

    [Fact]
    public void JourneyHelperFindsBrokenReferencesNamesStepsAndMatchesActions()
    {
      var lStory = NewStory();
      var lFrom = Add<FlowFragment>(lStory, f => f.DisplayName = "Gate");
      var lTo = Add<FlowFragment>(lStory);
      var lOut = AddPin(lFrom, true);
      var lConnection = Add<Connection>(lStory, c => { c.SourcePin = new ModelReference<Pin>(lOut); c.TargetPin = new ModelReference<Pin>(AddPin(lTo, false)); });
      var lJourney = Add<Journey>(ModelRepository.Instance.GetModels<JourneysFolder>().Last());
      // The point at index 1 is the connection and the others are flow fragments; each point is
      // reached by Emerge and joins the journey inside its init action.
      var lPoints = new[] { lFrom, (BusinessModel)lConnection, lTo }.Select((m, i) => ModelGenerator.Make<JourneyPoint>(lJourney, p =>
      {
        p.ModelReference = new ObservableModelReferenceCachingDisplaynameAndType<BusinessModel>(m);
        p.JourneyPointType = i == 1 ? JourneyPointTypes.Connection : JourneyPointTypes.FlowFragment;
        p.ReachedByActionType = JourneyActionTypes.Emerge;
        lJourney.DoInCustodianMode(j => j.JourneyPoints.Add(p));
      })).ToList();

      Assert.False(JourneyHelper.HasBrokenReferences(lJourney));
      Assert.Equal("Gate", JourneyHelper.GetJourneyPointDisplayName(lPoints[0]));
      // A connection without a display name yields its caption key.
      Assert.Equal("Elravo.ModelFramework.Connection._Self_.Caption", JourneyHelper.GetJourneyPointDisplayName(lPoints[1]));
      // Only an action matching both the type and the model fits: Next to lTo matches point 2,
      // while Branch and a different model do not.
      Assert.True(new JourneyPointAction(JourneyActionTypes.Next, lTo, JourneyPointTypes.FlowFragment, 0, true).IsEquivalentTo(lPoints[2]));
      Assert.False(new JourneyPointAction(JourneyActionTypes.Branch, lTo, JourneyPointTypes.FlowFragment, 0, true).IsEquivalentTo(lPoints[2]));
      Assert.False(new JourneyPointAction(JourneyActionTypes.Next, lFrom, JourneyPointTypes.FlowFragment, 0, true).IsEquivalentTo(lPoints[2]));

      // Deleting lTo leaves point 2 pointing at a deleted model, and it is the only conflicted
      // point.
      BusinessModelHelper.DeleteModels(new BusinessModel[] { lTo }, lStory.Children);
      Assert.True(JourneyHelper.HasBrokenReferences(lJourney));
      Assert.Equal(new[] { lPoints[2] }, JourneyHelper.GetConflictedJourneyPoints(lJourney).ToArray());
    }

    [Fact]
    public void StoryCustodiansCleanTextsChainPinsAndKeepTheJumpTargetCurrent()
    {
      var lStory = NewStory();
      var lLine = Add<DialogFragment>(lStory);
      // Stage directions become one line: "whispers\r\n\tangrily " collapses and trims to
      // "whispers angrily".
      lLine.StageDirections = "whispers\r\n\tangrily ";
      // Preview text loses the control character but keeps its line break.
      lLine.PreviewText = "Hi\u0007\r\nthere";
      Assert.Equal("whispers angrily", lLine.StageDirections);
      Assert.Equal("Hi\r\nthere", lLine.PreviewText);

      var lHub = Add<Hub>(lStory);
      var lPins = Enumerable.Range(0, 3).Select(i => AddPin(lHub, false)).ToList();
      Assert.True(lPins.All(p => ModelRepository.Instance.IsChained(p)));        // added pins are chained
      var lJump = Add<Jump>(lStory);
      lJump.TargetPinReference = new ObservablePinReference(lPins[0]);
      Assert.True(lJump.TargetPinAlive);
      var lJumpChanges = Changes(lJump);
      var lIndexChanges = lPins.Select(Changes).ToList();

      // Removing the first pin unchains it and renumbers the rest: pins 1 and 2 each get one
      // PinIndex notification and pin 0 gets none.
      lHub.DoInCustodianMode(h => h.InputPins.Remove(lPins[0]));
      Assert.False(ModelRepository.Instance.IsChained(lPins[0]));
      Assert.Equal(new[] { 0, 1, 1 }, lIndexChanges.Select(c => c.Count(n => n == Pin.PinIndexProperty)).ToArray());
      Assert.False(lJump.TargetPinAlive);
      Assert.Contains("TargetPinAlive", lJumpChanges);
      Assert.Contains("TargetPinLabel", lJumpChanges);
      Assert.Contains("DisplayName", lJumpChanges);
    }

    [Fact]
    public void DialogueTextRevertingToEmptyStillRaisesTheDisplayName()
    {
      var lLine = Add<DialogFragment>(NewStory());
      // The edit runs in an order transaction so Undo can revert it; Changes subscribes after the
      // edit, so only the undo's notifications are counted.
      GWrappingOrderTransaction<WrappingOrder>.Do(lLine, "Edit", () => lLine.Text = "Hello");
      var lChanges = Changes(lLine);
      OrderManager.Instance.Undo();
      // Either null or empty passes.
      Assert.Equal(string.Empty, lLine.Text ?? string.Empty);
      Assert.Contains("DisplayName", lChanges);
    }

    [Fact]
    public void StoryHelperNamesFragmentsJumpsCommentsAndScripts()
    {
      var lStory = NewStory();
      var lLine = Add<DialogFragment>(lStory);
      var lSpeaker = Add<FlowFragment>(lStory, f => f.DisplayName = "Ann");
      lLine.Entity = ModelDependencyCustodian.CreateModelDependency(lLine, null, new string[0]);
      // Without a speaker, the name is the caption key.
      Assert.Equal("ZenreLio.Story.DialogFragment.New.Caption", StoryHelper.GetDialogFragmentName(lLine));
      lLine.Entity.CurrentModel = new ModelReference<BaseModel>(lSpeaker);
      lLine.Text = "\"Hi there\"";
      Assert.Equal("Ann: \"Hi there\"", StoryHelper.GetDialogFragmentName(lLine));
      lLine.Text = "Hello there, how are you doing on this fine morning?";
      // Long text is cut: the first 35 characters, "Hello there, how are you doing on t", followed
      // by "...".
      Assert.Equal("Ann: \"Hello there, how are you doing on t...\"", StoryHelper.GetDialogFragmentName(lLine));

      var lJump = Add<Jump>(lStory);
      lJump.Target = ModelDependencyCustodian.CreateModelDependency(lJump, null, new string[0]);
      Assert.Equal("ZenreLio.Story.Jump.New.Caption", StoryHelper.GetJumpName(lJump));
      lJump.Target.CurrentModel = new ModelReference<BaseModel>(lSpeaker);
      // Once it has a target, the jump gets the automatic caption.
      Assert.Equal("ZenreLio.Story.Jump.Auto.Caption", StoryHelper.GetJumpName(lJump));

      var lComment = Add<Comment>(lStory);
      Assert.Equal("ZenreLio.General.Comment._Self_.Caption", lComment.DisplayName);
      lComment.CreatedBy = "Bo";
      lComment.Text = "fix\tthis";
      // The creator, then the quoted text with its tab turned into a space.
      Assert.Equal("Bo: \"fix this\"", lComment.DisplayName);

      var lCondition = Add<Condition>(lStory);
      string lCache = null;
      // Without a script, the fallback is returned.
      Assert.Equal("fallback", StoryHelper.GetNameForModelWithExpression(lCondition, ref lCache, "fallback"));
      ScriptingManager.Instance.StoreScript(lCondition, "true &&\r\nfalse");
      // Only the first line of a multi-line script is used as the name.
      Assert.Equal("true &&", StoryHelper.GetNameForModelWithExpression(lCondition, ref lCache, "fallback"));
    }
  }
}
