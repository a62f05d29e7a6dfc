using System;
using System.Collections.Generic;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Xunit;
using ZenreLio.General;
using ZenreLio.Journeys;
using ZenreLio.Story;

namespace ZenreLio.Tests.VersionConversion
{
  /// <summary>Story and journey models stored at older versions: jumps, hubs, comments, attached split heights, dialog fragments, journey points and folders.</summary>
  public class StoryConverterTests : ConverterTestBase
  {
    private static ProxyConversionInfo Ref(Guid aGuid, Type aType)
    {
      return new ProxyConversionInfo(aGuid, aType);
    }

    /// <summary>A v1 "ReturnToHub" jump (its Hub dependency, Repeatable) to a v1 hub (Mode) becomes a jump with a generic Target and the hub's first input pin as its target pin; an old small comment keeps its larger side.</summary>
    [Fact]
    public void StoryReturnToHubJumpTargetsTheHubsInputPin()
    {
      var lPin = Add(typeof(Pin), 1);
      // The hub's only input pin is the one the jump should end up targeting.
      var lHub = Add(typeof(Hub), 1, "Mode", 1, "InputPins", new List<ProxyConversionInfo> { Ref(lPin, typeof(Pin)) });
      var lDependency = Add(typeof(ModelDependency), 1, "CurrentModel", Ref(lHub, typeof(ModelReference<BaseModel>)));
      var lJump = Add(typeof(Jump), 1, "Hub", Ref(lDependency, typeof(ModelDependency)), "Repeatable", true);
      var lComment = Add(typeof(Comment), 1, "Size", new Size(300, 20));
      Load(38);
      var lLoaded = Loaded<Jump>(lJump);
      Assert.Same(Loaded<Hub>(lHub), lLoaded.Target.CurrentModel.Model);
      Assert.Equal(DiagramItem.StaticTypeInfo, lLoaded.Target.TargetType);
      // The Hub dependency is not loaded once Target replaces it.
      Assert.Null(Loaded<ModelDependency>(lDependency));
      Assert.Same(Loaded<Pin>(lPin), lLoaded.TargetPinReference.Model);
      // A 300x20 comment loads as 300x100: the height is raised and the width kept.
      Assert.Equal(new Size(300, 100), Loaded<Comment>(lComment).Size);
    }

    /// <summary>Legacy Dialog/FlowFragment attached models (v1, with IsAssetStripVisible) hand their split height to their parent: removed, cached as dummies, relocated after the load.</summary>
    [Fact]
    public void StoryAttachedModelSplitHeightMovesToDialogAndFlowFragment()
    {
      var lDialog = Add(typeof(Dialog), 4);
      var lFlowFragment = Add(typeof(FlowFragment), 5);
      var lAttached = Guid.NewGuid();
      mStored.Models.Add(new StoredModel("0:ZenreLio:ZenreLio.Story::DialogAttachedModel", 1, lAttached, Bag("Parent", Ref(lDialog, typeof(Dialog)), "IsAssetStripVisible", true, "AssetStripSplitHeight", 120.0)));
      // IsAssetStripVisible false still hands over the split height.
      mStored.Models.Add(new StoredModel("0:ZenreLio:ZenreLio.Story::FlowFragmentAttachedModel", 1, Guid.NewGuid(), Bag("Parent", Ref(lFlowFragment, typeof(FlowFragment)), "IsAssetStripVisible", false, "AssetStripSplitHeight", 45.5)));
      Load(45);
      Assert.Equal(120.0, Loaded<Dialog>(lDialog).AttachmentsStripSplitHeight);
      Assert.Equal(45.5, Loaded<FlowFragment>(lFlowFragment).AttachmentsStripSplitHeight);
      // The attached record itself is not loaded.
      Assert.Null(Loaded<BaseModel>(lAttached));
    }

    /// <summary>Dialog fragments: stage directions of a v3 fragment lose their line breaks; a v5 fragment's owned VoiceOver (and what it owns) is not built.</summary>
    [Fact]
    public void StoryDialogFragmentStageDirectionsOneLineVoiceOverDropped()
    {
      // Each run of line breaks becomes one space: "angry\r\n\r\nshouting\nloudly" gives "angry
      // shouting loudly".
      var lFragment = Add(typeof(DialogFragment), 3, "StageDirections", "angry\r\n\r\nshouting\nloudly");
      var lVoiceOver = Guid.NewGuid();
      var lSpoken = Add(typeof(DialogFragment), 5, "VoiceOver", Ref(lVoiceOver, null));
      mStored.Models.Add(new StoredModel("0:ZenreLio:ZenreLio.Story::VoiceOver", 1, lVoiceOver, Bag("Parent", Ref(lSpoken, typeof(DialogFragment)))));
      // Owned by the VoiceOver, so it is dropped along with it while the fragment still loads.
      var lAudio = Add(typeof(ModelDependency), 1, "Parent", Ref(lVoiceOver, null));
      Load(46);
      Assert.Equal("angry shouting loudly", Loaded<DialogFragment>(lFragment).StageDirections);
      Assert.NotNull(Loaded<DialogFragment>(lSpoken));
      Assert.Null(Loaded<ModelDependency>(lAudio));
    }

    /// <summary>Journeys at version 1: a journey point gets its empty Attachments list; the journeys folders and the story folder (version bumps only) load in place.</summary>
    [Fact]
    public void JourneysOldPointAndFoldersLoad()
    {
      // An empty edit only sets the version back.
      var lFolder = SetBack(typeof(JourneysFolder), 1, aB => { });
      var lUserFolder = Add(typeof(JourneysUserFolder), 1, "Parent", Ref(lFolder, typeof(JourneysFolder)));
      var lStoryFolder = SetBack(typeof(StoryFolder), 3, aB => { });
      var lPoint = Add(typeof(JourneyPoint), 1);
      Load(46);
      Assert.Empty(Loaded<JourneyPoint>(lPoint).Attachments);
      Assert.Same(Loaded<JourneysFolder>(lFolder), Loaded<JourneysUserFolder>(lUserFolder).Parent);
      // The story folder keeps its fixed SystemName through the bump.
      Assert.Equal("ELRAVO_storyFolder", Loaded<StoryFolder>(lStoryFolder).SystemName);
    }
  }
}
