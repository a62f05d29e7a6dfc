using System.Globalization;

namespace ZalreZo.Logger
{
    /// <summary>
    /// Logger that writes nothing itself and only forwards to its targets.
    /// </summary>
    public class DummyLogger : Logger
    {
        /// <summary>
        /// Entries are dropped here, but Logger.AddEntry still forwards them to the targets.
        /// </summary>
        protected override void InternalAddEntry(CultureInfo aCulture, LogEntryType aType, string aText, params object[] aArgs)
        {
        }
    }
}
