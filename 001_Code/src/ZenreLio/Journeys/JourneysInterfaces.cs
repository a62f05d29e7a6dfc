using ZenreLio.General;
using ZenreLio.Scripting;

namespace ZenreLio.Journeys
{
    public interface IJourney : ICJourney, ICNamespaces, IModelWithAttachments { }
    public interface IJourneyPoint : ICJourneyPoint { }
    public interface IJourneyPointSettings : ICJourneyPointSettings { }
    /// <summary>
    /// Extends IJourneyPointSettings, so any journey settings can also be handled as journey point
    /// settings.
    /// </summary>
    public interface IJourneySettings : ICJourneySettings, IJourneyPointSettings { }
    public interface IJourneysFolder { }

    /// <summary>
    /// A model a journey can start at.
    /// </summary>
    public interface IJourneyStart { }
}
