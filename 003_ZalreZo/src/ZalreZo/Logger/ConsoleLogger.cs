/*
 * Writes each entry passing the base type filter as one timestamped line to standard output.
 */
using System;
using System.Globalization;

namespace ZalreZo.Logger
{
    /// <summary>
    /// Logger writing its entries to the console.
    /// </summary>
    public class ConsoleLogger : Logger
    {
        protected override void InternalAddEntry(CultureInfo aCulture, LogEntryType aType, string aText, params object[] aArgs)
        {
            // Formatting or console errors are swallowed, so logging cannot throw here.
            try
            {
                Console.Out.WriteLine(FormatLine(aCulture, aType, aText, aArgs));
            }
            catch (Exception)
            {
            }
        }
    }
}
