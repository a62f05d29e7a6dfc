/*
 * Declares contract 36 holding the journey transition mode, whose values are Inherited, None and
 * Animated, plus a schema getter.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Types;

namespace ZenreLio.Journeys
{
    [InterfaceId(36)]
    public interface ICJourneySettings : IContract
    {
        [PropertyId(1)]
        JourneyPointTransitionModes TransitionMode { get; set; }

        IInterfaceSchema JourneySettingsInterfaceSchema { get; }
    }
}
