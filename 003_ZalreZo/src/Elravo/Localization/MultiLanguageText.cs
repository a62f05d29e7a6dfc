using System.Collections.Generic;

namespace Elravo.Localization
{
    /// <summary>
    /// One text key with its text per language (LCID).
    /// </summary>
    public class MultiLanguageText
    {
        /// <summary>
        /// One text per LCID; setting a language a second time replaces the earlier text.
        /// </summary>
        private readonly Dictionary<int, string> mStrings = new Dictionary<int, string>();

        public string Key { get; set; }

        public string UsageContext { get; set; }

        public bool SupposedlyUnused { get; set; }

        /// <summary>
        /// Overwrites any earlier text for aLcid, so a later package wins for the same key and
        /// language.
        /// </summary>
        public void SetString(int aLcid, string aText)
        {
            mStrings[aLcid] = aText;
        }

        /// <summary>
        /// The text in the language aLcid; null if it has none.
        /// </summary>
        public string GetString(int aLcid)
        {
            string lText;
            // Missing languages give null rather than throwing.
            return mStrings.TryGetValue(aLcid, out lText) ? lText : null;
        }
    }
}
