/*
 * Logging contract: a general entry method taking a culture, entry type and format pattern with
 * arguments, one shorthand per entry type, and exception dumps.
 */
using System;
using System.Globalization;

namespace ZalreZo
{
    /// <summary>
    /// Contract of a log that takes formatted entries.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Logger forwards every entry to its targets even when its own type filter drops it.
        /// </summary>
        void AddEntry(CultureInfo aCulture, LogEntryType aType, string aText, params object[] aArgs);

        void Trace(string aText, params object[] aArgs);

        void Debug(string aText, params object[] aArgs);

        void Info(string aText, params object[] aArgs);

        void Note(string aText, params object[] aArgs);

        void Attention(string aText, params object[] aArgs);

        void Warning(string aText, params object[] aArgs);

        void Error(string aText, params object[] aArgs);

        void Fatal(string aText, params object[] aArgs);

        void DumpException(Exception aException);

        void DumpException(Exception aException, string aText, params object[] aArgs);
    }
}
