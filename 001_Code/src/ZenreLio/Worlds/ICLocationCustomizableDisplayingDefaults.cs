/*
 * Declares contract 135 with display name defaults for five location element kinds: link, spot,
 * zone, path and image. For each kind it sets visibility, color, size and drop shadow, one
 * property per kind, in blocks of five ids.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Worlds
{
    [InterfaceId(135)]
    public interface ICLocationCustomizableDisplayingDefaults : IContract
    {
        /// <summary>
        /// Ids 1 to 5 are visibility flags, and each later block of five keeps the same kind order:
        /// link, spot, zone, path, image.
        /// </summary>
        [PropertyId(1)]
        bool ShowDisplayNameForLink { get; set; }

        [PropertyId(2)]
        bool ShowDisplayNameForSpot { get; set; }

        [PropertyId(3)]
        bool ShowDisplayNameForZone { get; set; }

        [PropertyId(4)]
        bool ShowDisplayNameForPath { get; set; }

        [PropertyId(5)]
        bool ShowDisplayNameForImage { get; set; }

        [PropertyId(6)]
        Color DisplayNameColorForLink { get; set; }

        [PropertyId(7)]
        Color DisplayNameColorForSpot { get; set; }

        [PropertyId(8)]
        Color DisplayNameColorForZone { get; set; }

        [PropertyId(9)]
        Color DisplayNameColorForPath { get; set; }

        [PropertyId(10)]
        Color DisplayNameColorForImage { get; set; }

        /// <summary>
        /// Sizes are plain ints with no unit or range stated here.
        /// </summary>
        [PropertyId(11)]
        int DisplayNameSizeForLink { get; set; }

        [PropertyId(12)]
        int DisplayNameSizeForSpot { get; set; }

        [PropertyId(13)]
        int DisplayNameSizeForZone { get; set; }

        [PropertyId(14)]
        int DisplayNameSizeForPath { get; set; }

        [PropertyId(15)]
        int DisplayNameSizeForImage { get; set; }

        [PropertyId(16)]
        bool DropShadowForLink { get; set; }

        [PropertyId(17)]
        bool DropShadowForSpot { get; set; }

        [PropertyId(18)]
        bool DropShadowForZone { get; set; }

        [PropertyId(19)]
        bool DropShadowForPath { get; set; }

        [PropertyId(20)]
        bool DropShadowForImage { get; set; }

        /// <summary>
        /// Only the drop shadow block has a sixth entry, for text, at id 21; text has no
        /// visibility, color or size default.
        /// </summary>
        [PropertyId(21)]
        bool DropShadowForText { get; set; }

        IInterfaceSchema LocationCustomizableDisplayingDefaultsInterfaceSchema { get; }
    }
}
