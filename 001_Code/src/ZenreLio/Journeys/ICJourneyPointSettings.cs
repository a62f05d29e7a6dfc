/*
 * Declares contract 35 for per-point display settings: background color mode, gradient mode and
 * color, background image mode, asset and positioning, and a duration mode with its value.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Journeys
{
    [InterfaceId(35)]
    public interface ICJourneyPointSettings : IContract
    {
        [PropertyId(1)]
        JourneyPointBackgroundColorModes BackgroundColorMode { get; set; }

        [PropertyId(2)]
        JourneyPointBackgroundColorGradientModes BackgroundColorGradientMode { get; set; }

        [PropertyId(3)]
        Color BackgroundColor { get; set; }

        [PropertyId(4)]
        JourneyPointBackgroundImageModes BackgroundImageMode { get; set; }

        [PropertyId(5)]
        ObservableModelReferenceCachingDisplayname<Assets.Asset> BackgroundImage { get; set; }

        [PropertyId(6)]
        JourneyPointBackgroundImagePositioningModes BackgroundImagePositioningMode { get; set; }

        [PropertyId(7)]
        JourneyPointDurationModes DurationMode { get; set; }

        /// <summary>
        /// Duration is a plain int with no unit stated here. DurationMode beside it has only the
        /// values Inherited and Fixed.
        /// </summary>
        [PropertyId(8)]
        int Duration { get; set; }

        IInterfaceSchema JourneyPointSettingsInterfaceSchema { get; }
    }
}
