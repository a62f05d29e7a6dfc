/*
 * Builds a fresh example project and puts a document with two text objects into its notes folder,
 * plus one text object placed directly in that folder. It attaches section settings to one of the
 * document's texts. It then checks how DocumentHelper resolves a model's settings, its ordering,
 * the model behind a settings object and whether it is in a document context, and how own section
 * settings are stored.
 */
using System.Linq;
using Elravo.ModelFramework;
using Elravo.Wpf.Framework.Commands.Edit;
using Xunit;
using ZenreLio.Notes;
using ZenreLio.Notes.Tools;

namespace ZenreLio.Tests.Worlds
{
  public class NotesTests
  {
    [Fact]
    public void DocumentSectionSettingsGiveOrderingAndOwnSettingsAndDocumentContext()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lNotes = lProject.Children.OfType<NotesFolder>().Single();
      var lDocument = CreateBusinessModelTransaction.CreateModel<Document>(lNotes, false, null);
      var lText = CreateBusinessModelTransaction.CreateModel<TextObject>(lDocument, false, null);
      var lOther = CreateBusinessModelTransaction.CreateModel<TextObject>(lDocument, false, null);
      var lLoose = CreateBusinessModelTransaction.CreateModel<TextObject>(lNotes, false, null);
      var lSettings = ModelGenerator.Make<SectionSettings>(lDocument, s => s.Ordering = 3);
      // The settings are keyed by a reference to lText, so lOther in the same document has no
      // entry.
      lDocument.SectionSettings.Add(new ModelReference<DiagramItem>(lText), lSettings);

      Assert.Same(lSettings, DocumentHelper.GetSettingsFor(lText));
      Assert.Equal(lText.Id, DocumentHelper.FindModel(lSettings).Id);
      // Ordering 3 comes from the settings, 0 from the document itself and -1 from a document
      // child without settings.
      Assert.Equal(3, DocumentHelper.GetOrderingFor(lText));
      Assert.Equal(0, DocumentHelper.GetOrderingFor(lDocument));
      Assert.Equal(-1, DocumentHelper.GetOrderingFor(lOther));
      Assert.Null(DocumentHelper.GetSettingsFor(lLoose));
      Assert.True(DocumentHelper.IsInDocumentContext(lText));
      Assert.False(DocumentHelper.IsInDocumentContext(lLoose));

      lText.OwnSectionSettings = new OwnSectionSettings(SectionPreviewImageMode.Disabled);
      Assert.Same(OwnSectionSettings.DefaultOwnSectionSettings, DocumentHelper.GetOwnSettingsFor(lText));   // an equal value is stored as the default
      lText.OwnSectionSettings = new OwnSectionSettings(SectionPreviewImageMode.Left);
      Assert.Equal(SectionPreviewImageMode.Left, DocumentHelper.GetOwnSettingsFor(lText).PreviewImageMode);

      lLoose.Dispose();                                                      // its attachments list exists
    }
  }
}
