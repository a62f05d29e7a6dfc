/*
 * Declares the model contracts of the worlds module almost entirely by composition: apart from
 * Children, the interfaces add no members and only combine capability interfaces, so a model type
 * takes on a role by implementing the combined interface. IWorldsItem bundles visibility,
 * selectability and diagram placement, and the placed kinds (text, image, spot, path, zone, layer
 * folder) build on it.
 */
using Elravo.ModelFramework;
using ZenreLio.General.ModelCustomization;

namespace ZenreLio.Worlds
{
    /// <summary>
    /// An item placed on a location (or a layer): visible, selectable, ordered by z index.
    /// </summary>
    public interface IWorldsItem : IModelWithVisibility, IModelWithSelectability, IDiagramItem, ICParent, IBusinessModel { }

    public interface IWorldItemContainer
    {
        /// <summary>
        /// The list is typed by HierarchicalModel, not IWorldsItem, so the compiler does not limit
        /// children to placed items.
        /// </summary>
        CustodianObservableModelList<HierarchicalModel> Children { get; }
    }

    public interface IModelWithAnchors : ICModelWithAnchors, ICParent { }
    public interface ILocationItemAnchor : ICLocationItemAnchor, IDiagramItem { }
    public interface ILocationText : ICLocationText, IWorldsItem { }
    public interface IModelWithTransform : ICTransform { }
    public interface IModelWithOutline : ICOutline { }
    /// <summary>
    /// Empty marker whose presence alone is the information; in this file ILocationImage and ISpot
    /// carry it.
    /// </summary>
    public interface IBackgroundColorAsFillColor { }

    public interface ILocationImage : ICLocationImage, IWorldsItem, ICShape, IModelWithTransform, IModelWithAnchors, IModelWithOutline, IBackgroundColorAsFillColor,
        ICModelWithCustomizableDisplayName, ICModelWithDropShadow, IModelWithFeatureStorage, IModelWithPreviewImage, IModelWithPreviewImageViewBox, IModelWithOptTechnicalName { }

    public interface ISpot : ICSpot, IWorldsItem, ICSpotStyleSettings, IModelWithOutline, IBackgroundColorAsFillColor, ICModelWithCustomizableDisplayName, ICModelWithDropShadow,
        IModelWithFeatureStorage, IModelWithPreviewImage, IModelWithPreviewImageViewBox, IModelWithOptTechnicalName { }

    public interface IPath : ICPath, IWorldsItem, ICShape, IModelWithTransform { }
    public interface IZone : IWorldsItem, ICShape { }
    public interface ILocation : ICLocation, IWorldItemContainer { }
    public interface ILocationSettings : ICLinkStyleSettings, ICSpotStyleSettings, ICLocationCustomizableDisplayingDefaults { }
    /// <summary>
    /// Same three bases as ILocationSettings, plus a display name.
    /// </summary>
    public interface IProjectSettingsLocation : ICLinkStyleSettings, ICSpotStyleSettings, ICLocationCustomizableDisplayingDefaults, IModelWithDisplayName { }
    /// <summary>
    /// Neither members nor base interfaces.
    /// </summary>
    public interface IWorldsFolder { }
    public interface ILocationLayerUserFolder : IWorldsItem, IWorldItemContainer { }
    public interface IWorldPoint : ICWorldPoint { }
}
