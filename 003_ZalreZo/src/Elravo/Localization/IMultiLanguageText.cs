using System.Collections.Generic;

namespace Elravo.Localization
{
    /// <summary>
    /// One text in several languages: the texts by language id (LCID).
    /// </summary>
    public interface IMultiLanguageText
    {
        /// <summary>
        /// Keyed by LCID; there is one entry per language that has a text.
        /// </summary>
        IDictionary<int, string> Strings { get; }
    }
}
