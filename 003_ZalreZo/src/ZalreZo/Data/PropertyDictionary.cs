/*
 * Stores string pairs in a Dictionary and converts them to and from a line-based text.
 * DumpToString escapes each key and value and joins the "key=value" lines with LF. The parsing
 * constructor walks each line character by character, undoing the escapes and splitting at the
 * first unescaped '='. The indexer treats null as absent, so no null value is ever stored or
 * dumped.
 */
using System.Collections.Generic;
using System.Text;

namespace ZalreZo.Data
{
    /// <summary>
    /// String to string map with a text form: one "key=value" per line, '\', '=', CR and LF escaped with '\'.
    /// </summary>
    public class PropertyDictionary
    {
        private readonly Dictionary<string, string> mValues = new Dictionary<string, string>();

        public PropertyDictionary()
        {
        }

        /// <summary>
        /// Reads the text form of <see cref="DumpToString"/> (null or empty: no entries).
        /// </summary>
        public PropertyDictionary(string aSerialized)
        {
            if (string.IsNullOrEmpty(aSerialized))
                return;

            // Splitting on LF alone leaves the CR of a CRLF line ending in place, and it becomes
            // part of the value.
            foreach (var lLine in aSerialized.Split('\n'))
            {
                var lKey = new StringBuilder();
                var lValue = new StringBuilder();
                var lPart = lKey;
                var lFound = false;

                for (var i = 0; i < lLine.Length; i++)
                {
                    var lChar = lLine[i];

                    // A backslash takes the next character literally, except n and r, which become
                    // LF and CR; a backslash at the very end of a line falls to the last branch
                    // and is kept.
                    if (lChar == '\\' && i + 1 < lLine.Length)
                    {
                        lChar = lLine[++i];
                        lPart.Append(lChar == 'n' ? '\n' : lChar == 'r' ? '\r' : lChar);
                    }
                    else if (lChar == '=' && !lFound)
                    {
                        // Only the first unescaped '=' splits, so "a=b=c" gives key "a" and value
                        // "b=c".
                        lFound = true;
                        lPart = lValue;
                    }
                    else
                    {
                        lPart.Append(lChar);
                    }
                }

                // Lines without '=' (empty ones, for example) are dropped, and a repeated key
                // keeps the value of its last line.
                if (lFound)
                    mValues[lKey.ToString()] = lValue.ToString();
            }
        }

        /// <summary>
        /// Value of the key; null if it is not set. Setting null removes the key.
        /// </summary>
        public string this[string aKey]
        {
            get
            {
                string lValue;
                return mValues.TryGetValue(aKey, out lValue) ? lValue : null;
            }
            set
            {
                if (value == null)
                    mValues.Remove(aKey);
                else
                    mValues[aKey] = value;
            }
        }

        public string DumpToString()
        {
            var lResult = new StringBuilder();

            foreach (var lPair in mValues)
            {
                if (lResult.Length > 0)
                    lResult.Append('\n');

                lResult.Append(Escape(lPair.Key)).Append('=').Append(Escape(lPair.Value));
            }

            return lResult.ToString();
        }

        private static string Escape(string aText)
        {
            // The backslash is doubled first, because doubling it later would also double the
            // backslashes the other replacements add; "a=b" becomes "a\=b", which the constructor
            // reads back as "a=b".
            return aText.Replace("\\", "\\\\").Replace("=", "\\=").Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }
}
