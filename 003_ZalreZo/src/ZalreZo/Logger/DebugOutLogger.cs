using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

namespace ZalreZo.Logger
{
    /// <summary>
    /// Logger writing its entries to the debug output (OutputDebugString; the attached debugger where that is missing).
    /// </summary>
    public class DebugOutLogger : Logger
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern void OutputDebugString(string aText);

        protected override void InternalAddEntry(CultureInfo aCulture, LogEntryType aType, string aText, params object[] aArgs)
        {
            var lLine = FormatLine(aCulture, aType, aText, aArgs) + Environment.NewLine;

            // When kernel32 or its entry point is missing, the line goes to an attached debugger
            // instead. Other exceptions propagate.
            try
            {
                OutputDebugString(lLine);
            }
            catch (Exception lEx) when (lEx is DllNotFoundException || lEx is EntryPointNotFoundException)
            {
                Debugger.Log(0, null, lLine);
            }
        }
    }
}
