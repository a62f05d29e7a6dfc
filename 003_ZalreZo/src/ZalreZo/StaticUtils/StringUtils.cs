using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ZalreZo.StaticUtils
{
    /// <summary>
    /// Trimming of the entries of <see cref="StringUtils.SplitAndTrim(string, string, TrimmingType, CleanupType)"/>.
    /// </summary>
    public enum TrimmingType
    {
        /// <summary>Entries stay as split.</summary>
        None,
        /// <summary>Line-break chars at both ends are removed; spaces and tabs stay, so lines keep their length.</summary>
        EntryWithSpace
    }

    /// <summary>
    /// Cleanup of the entry list of <see cref="StringUtils.SplitAndTrim(string, string, TrimmingType, CleanupType)"/>.
    /// </summary>
    public enum CleanupType
    {
        /// <summary>Every entry is kept, empty ones included.</summary>
        None
    }

    public static class StringUtils
    {
        private static readonly char[] sLineBreaks = { '\r', '\n' };

        public static string FillString(char aChar, int aCount)
        {
            // A zero or negative count gives an empty string; the string constructor would throw
            // for a negative one.
            return aCount > 0 ? new string(aChar, aCount) : string.Empty;
        }

        /// <summary>
        /// The text of the value, repeated.
        /// </summary>
        public static string FillString<T>(T aValue, int aCount)
        {
            // A null value gives empty text, so the result is empty, as it is for a count of zero
            // or less.
            var lText = Convert.ToString(aValue);
            var lResult = new StringBuilder();

            for (var i = 0; i < aCount; i++)
                lResult.Append(lText);

            return lResult.ToString();
        }

        /// <summary>
        /// Number of non-overlapping occurrences of aSubstring in aText.
        /// </summary>
        public static int CountSubstrings(string aText, string aSubstring)
        {
            // An empty substring would match at every position, so it counts 0, as a null or empty
            // text does.
            if (string.IsNullOrEmpty(aText) || string.IsNullOrEmpty(aSubstring))
                return 0;

            var lCount = 0;

            // The next search starts past the match, so "aaaa" holds "aa" twice, not three times.
            for (var lPos = aText.IndexOf(aSubstring, StringComparison.Ordinal); lPos >= 0; lPos = aText.IndexOf(aSubstring, lPos + aSubstring.Length, StringComparison.Ordinal))
                lCount++;

            return lCount;
        }

        public static string[] SplitAndTrim(string aText, string aSeparator, TrimmingType aTrimming)
        {
            return SplitAndTrim(aText, aSeparator, aTrimming, CleanupType.None);
        }

        public static string[] SplitAndTrim(string aText, string aSeparator, TrimmingType aTrimming, CleanupType aCleanup)
        {
            if (aText == null)
                return new string[0];

            // None keeps empty entries: "a;;b" split at ";" gives "a", "", "b".
            var lEntries = aText.Split(new[] { aSeparator }, StringSplitOptions.None);

            if (aTrimming == TrimmingType.EntryWithSpace)
                lEntries = lEntries.Select(e => e.Trim(sLineBreaks)).ToArray();

            return lEntries;
        }

        public static string NormalizeNewLines(string aText, string aReplacement)
        {
            return NormalizeNewLines(aText, aReplacement, false);
        }

        /// <summary>
        /// Replaces every line break ("\r\n", "\r", "\n") by aReplacement; with aCollapse a run of line breaks becomes one.
        /// </summary>
        public static string NormalizeNewLines(string aText, string aReplacement, bool aCollapse)
        {
            if (aText == null)
                return null;

            // "\r\n" comes first in the alternation so a CRLF pair counts as one break. Doubling
            // "$" keeps the replacement literal rather than a group reference. E.g. "a\r\n\nb"
            // with "|" gives "a||b", or "a|b" when collapsed.
            return Regex.Replace(aText, aCollapse ? "(\r\n|\r|\n)+" : "\r\n|\r|\n", (aReplacement ?? string.Empty).Replace("$", "$$"));
        }

        /// <summary>
        /// Name and managed id of the thread, e.g. "MainThread#1".
        /// </summary>
        public static string ThreadIdName(this Thread aThread)
        {
            return (aThread.Name ?? string.Empty) + "#" + aThread.ManagedThreadId;
        }
    }
}
