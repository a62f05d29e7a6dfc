/*
 * Applies display defaults to location items (images, spots, zones, links, paths and texts) when
 * the custodian framework activates them. ActivateModel first adjusts the item's own colours. It
 * then looks for an enclosing Location. Without one, fixed display-name and drop-shadow defaults
 * are applied. With one, the settings that location stores for that kind of item are copied onto
 * it. Each item kind has its own branch that returns as soon as it matches, so an object takes
 * settings from one branch at most.
 */
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Types;
using Elravo.ModelFramework.Utils;
using ZenreLio.General;

namespace ZenreLio.Worlds.Tools
{
    [Custodian(typeof(LocationImage))]
    [Custodian(typeof(Spot))]
    [Custodian(typeof(Zone))]
    [Custodian(typeof(Link))]
    [Custodian(typeof(Path))]
    [Custodian(typeof(LocationText))]
    public class LocationItemActivationCustodian : CustodianBase, ICustodianActivateModel
    {
        /// <summary>
        /// The custodian works only in the default mode. It lists persistency, version conversion,
        /// import and export as the states in which it is skipped.
        /// </summary>
        public LocationItemActivationCustodian()
        {
            WorkingModes = new List<CustodianModes>
            {
                CustodianModes.Default,
            };
            SkippedStates = new List<CustodianStates>
            {
                 CustodianStates.Persistency,
                 CustodianStates.VersionConversion,
                 CustodianStates.Import,
                 CustodianStates.Export,
            };
        }

        /// <summary>
        /// The casts use "as", so one object can fill several roles at once. An object that is not
        /// a BusinessModel gets no change at all, even if it is a diagram item.
        /// </summary>
        public void ActivateModel(object aTargetObject)
        {
            // Update display name
            var model = aTargetObject as ICModelWithCustomizableDisplayName;

            // Update defaults for diagram items
            var diagramItem = aTargetObject as DiagramItem;
            var businessModel = aTargetObject as BusinessModel;
            if (businessModel == null)
            {
                return;
            }

            // Fill-coloured items other than texts and images get a background alpha of 0.4. Texts
            // and images keep their alpha.
            if (aTargetObject is IBackgroundColorAsFillColor && !(aTargetObject is LocationText) && !(aTargetObject is LocationImage) && diagramItem != null)
            {
                diagramItem.BackgroundColor.Alpha = 0.4f;
            }

            var outline = aTargetObject as ICOutline;
            if (outline != null && diagramItem != null)
            {
                // The outline gets a copy of the background colour with alpha forced to 1. A
                // background just set to 0.4 alpha therefore gives an outline of the same hue that
                // is fully opaque.
                var c = diagramItem.BackgroundColor;
                outline.OutlineColor = new Color(c)
                {
                    Alpha = 1f,
                };
            }

            // Propagate display name settings from location to model
            var locationFromModel = businessModel.FindAncestor<Location>(null);
            // With no Location above the model, fixed defaults apply: the display name is shown in
            // white at size 11, and drop shadow is on. The method stops here because there are no
            // location settings to copy.
            if (locationFromModel == null)
            {
                if (model != null)
                {
                    model.ShowDisplayName = true;
                    model.DisplayNameColor = new Color(System.Windows.Media.Colors.White);
                    model.DisplayNameSize = 11;
                }

                var drop = aTargetObject as ICModelWithDropShadow;
                if (drop != null)
                {
                    drop.DropShadow = true;
                }

                return;
            }

            // Location text
            var locationText = aTargetObject as LocationText;
            // Texts take only the location's drop-shadow setting for text; their display-name
            // settings are left as they are.
            if (locationText != null)
            {
                locationText.DropShadow = locationFromModel.DropShadowForText;
                return;
            }

            // Spots
            var spot = aTargetObject as Spot;
            // Spots and links also take a style kind and size from the location. Zones, paths and
            // images take only display-name visibility, colour and size, plus drop shadow.
            if (spot != null)
            {
                spot.ShowDisplayName = locationFromModel.ShowDisplayNameForSpot;
                spot.SpotStyleKind = locationFromModel.SpotStyleKind;
                spot.SpotStyleSize = locationFromModel.SpotStyleSize;
                spot.DropShadow = locationFromModel.DropShadowForSpot;

                spot.DisplayNameColor = locationFromModel.DisplayNameColorForSpot;
                spot.DisplayNameSize = locationFromModel.DisplayNameSizeForSpot;
                return;
            }

            // Zones
            var zone = aTargetObject as Zone;
            if (zone != null)
            {
                zone.ShowDisplayName = locationFromModel.ShowDisplayNameForZone;
                zone.DropShadow = locationFromModel.DropShadowForZone;

                zone.DisplayNameColor = locationFromModel.DisplayNameColorForZone;
                zone.DisplayNameSize = locationFromModel.DisplayNameSizeForZone;
                return;
            }

            // Paths
            var path = aTargetObject as Path;
            if (path != null)
            {
                path.ShowDisplayName = locationFromModel.ShowDisplayNameForPath;
                path.DropShadow = locationFromModel.DropShadowForPath;

                path.DisplayNameColor = locationFromModel.DisplayNameColorForPath;
                path.DisplayNameSize = locationFromModel.DisplayNameSizeForPath;
                return;
            }

            // Links
            var link = aTargetObject as Link;
            if (link != null)
            {
                link.ShowDisplayName = locationFromModel.ShowDisplayNameForLink;
                link.LinkStyleKind = locationFromModel.LinkStyleKind;
                link.LinkStyleSize = locationFromModel.LinkStyleSize;
                link.DropShadow = locationFromModel.DropShadowForLink;

                link.DisplayNameColor = locationFromModel.DisplayNameColorForLink;
                link.DisplayNameSize = locationFromModel.DisplayNameSizeForLink;
                return;
            }

            // Images
            var image = aTargetObject as LocationImage;
            if (image != null)
            {
                image.ShowDisplayName = locationFromModel.ShowDisplayNameForImage;
                image.DropShadow = locationFromModel.DropShadowForImage;

                image.DisplayNameColor = locationFromModel.DisplayNameColorForImage;
                image.DisplayNameSize = locationFromModel.DisplayNameSizeForImage;
                return;
            }
        }
    }
}
