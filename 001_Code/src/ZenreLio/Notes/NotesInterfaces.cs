/*
 * Interfaces with no members of their own; each extends IC-prefixed contracts, and ITextObject
 * combines text, attachments, feature storage, section settings, preview image and technical name.
 */
using Elravo.ModelFramework;
using ZenreLio.General;
using ZenreLio.General.ModelCustomization;

namespace ZenreLio.Notes
{
    public interface INotesFolder { }
    public interface IModelWithSectionSettings : ICSectionSettings { }
    public interface IModelWithOwnSectionSettings : ICOwnSectionSettings { }

    public interface ITextObject : ICTextObject, IModelWithAttachments, IModelWithFeatureStorage, IModelWithSectionSettings, IModelWithOwnSectionSettings,
        IModelWithPreviewImage, IModelWithPreviewImageViewBox, IModelWithOptTechnicalName { }
}
