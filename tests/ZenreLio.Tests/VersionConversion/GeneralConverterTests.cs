using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Serialization;
using Xunit;
using ZenreLio.Assets;
using ZenreLio.General;
using ZenreLio.General.Filters;
using ZenreLio.Notes;
using ZenreLio.Story;

namespace ZenreLio.Tests.VersionConversion
{
  /// <summary>General family: attachments, preview images, dependency display names, customizable notes and the relocated legacy records of old projects.</summary>
  public class GeneralConverterTests : ConverterTestBase
  {
    /// <summary>A flow fragment at version 1 in a save file up to 40: AttachedAssets become Attachments, a preview image asset dependency is added, and dependencies keep their target's display name as a constraint.</summary>
    [Fact]
    public void OldFlowFragmentGetsAttachmentsPreviewImageAndDependencyNames()
    {
      var lFragment = Add(typeof(FlowFragment), 1);
      var lAsset = Add(typeof(Asset), 4, "DisplayName", "Map");
      // The dependency belongs to the fragment and points at the asset named "Map".
      var lDependency = Add(typeof(ModelDependency), 1, "Parent", new ProxyConversionInfo(lFragment, typeof(FlowFragment)), "CurrentModel", new ProxyConversionInfo(lAsset, typeof(ModelReference<BaseModel>)));
      Set(mStored.Models.Single(aM => aM.Guid == lFragment).Properties, "AttachedAssets", new List<ProxyConversionInfo> { new ProxyConversionInfo(lDependency, typeof(ModelDependency)) });
      Load(40);
      var lLoaded = Loaded<FlowFragment>(lFragment);
      Assert.Same(Loaded<ModelDependency>(lDependency), lLoaded.Attachments.Single());
      Assert.Equal(typeof(Asset), lLoaded.PreviewImageAsset.TargetType.DotNetType);
      // The dependency keeps the asset's name even though the asset itself is not what is loaded
      // here.
      Assert.Equal("Map", Loaded<ModelDependency>(lDependency).Constraints["DisplayNameMultiLanguageText"].Value);
    }

    /// <summary>
    /// Save files up to 45: a detached diagram-item record (from its version 1) gives a notes document its position, z-order and size,
    /// a detached localized-text record gives a comment (with its obsolete pin lists) its text; the document at version 1 gets a feature storage.
    /// </summary>
    [Fact]
    public void OldLegacyRecordsRelocatedAndNotesMadeCustomizable()
    {
      var lDocument = Add(typeof(Document), 1);
      var lComment = Add(typeof(Comment), 1, "InputPins", new List<ProxyConversionInfo>(), "OutputPins", new List<ProxyConversionInfo>());
      var lText = Add(typeof(ElravoMultiLanguageText), 1, "Strings", new List<ProxyEntry> { new ProxyEntry(new ProxyConversionInfo(1033), new ProxyConversionInfo("Old note")) });
      // Stored by type key string alone; no type of this record is referenced in the test.
      mStored.Models.Add(new StoredModel("0:WpfFramework:Elravo.Wpf.Framework.Diagram.Model::DiagramItemModel", 1, Guid.NewGuid(),
        Bag("Parent", new ProxyConversionInfo(lDocument, typeof(Document)), "Position", new Point(10, 20), "ZIndex", 3.0, "Size", new Size(200, 100))));
      // Maps the comment's "Text" property to the stored multi-language text.
      mStored.Models.Add(new StoredModel("0:ZenreLio:ZenreLio.General::ElravoLocalizedTextAttachedModel", 1, Guid.NewGuid(),
        Bag("Parent", new ProxyConversionInfo(lComment, typeof(Comment)), "PropertyTexts", new List<ProxyEntry> { new ProxyEntry(new ProxyConversionInfo("Text"), new ProxyConversionInfo(lText, typeof(ElravoMultiLanguageText))) })));
      Load(45);
      var lLoaded = Loaded<Document>(lDocument);
      Assert.NotNull(lLoaded.FeatureStorage);
      Assert.Equal(new Point(10, 20), lLoaded.Position);
      Assert.Equal(3.0, lLoaded.ZIndex);
      Assert.Equal(new Size(200, 100), lLoaded.Size);
      Assert.Equal("Old note", Loaded<Comment>(lComment).Text);
    }

    /// <summary>Two dialogs at version 1 in the story folder with one SystemName: each opens with it as its optional technical name, and the conflict search reports the pair.</summary>
    [Fact]
    public void OldDialogSystemNamesBecomeDuplicatedTechnicalNames()
    {
      var lOne = AddChild(typeof(StoryFolder), typeof(Dialog), 1, "SystemName", "Intro");
      var lTwo = AddChild(typeof(StoryFolder), typeof(Dialog), 1, "SystemName", "Intro");
      Load(45);
      Assert.Equal("Intro", Loaded<Dialog>(lOne).OptTechnicalName);
      var lFilter = new FindConflictsFilter { SearchIn = SearchConflictsIn.DuplicatedTechnicalName };
      // Initialize is called after Load and before IsMatch.
      lFilter.Initialize();
      // The second dialog matches because the first one has the same technical name.
      Assert.True(lFilter.IsMatch(Loaded<Dialog>(lTwo)));
    }
  }
}
