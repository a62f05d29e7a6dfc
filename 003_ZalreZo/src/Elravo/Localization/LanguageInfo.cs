using System;
using System.Globalization;

namespace Elravo.Localization
{
    /// <summary>
    /// A language of the text repository.
    /// </summary>
    [Serializable]
    public class LanguageInfo
    {
        /// <summary>
        /// A neutral culture keeps itself as Culture and gets its specific culture created, e.g.
        /// "de" gives de-DE and de. A specific culture keeps itself and takes its parent, e.g.
        /// "de-AT" gives de-AT and de.
        /// </summary>
        public LanguageInfo(CultureInfo aCulture, bool aIsFull, bool aIsCommunity)
        {
            LanguageId = aCulture.LCID;
            SpecificCulture = aCulture.IsNeutralCulture ? CultureInfo.CreateSpecificCulture(aCulture.Name) : aCulture;
            Culture = aCulture.IsNeutralCulture ? aCulture : aCulture.Parent;
            IsFull = aIsFull;
            IsCommunity = aIsCommunity;
        }

        /// <summary>
        /// Copy constructor used by TextRepositorySetup.Clone; the CultureInfo objects are shared,
        /// not copied.
        /// </summary>
        public LanguageInfo(LanguageInfo aOther)
        {
            LanguageId = aOther.LanguageId;
            SpecificCulture = aOther.SpecificCulture;
            Culture = aOther.Culture;
            IsFull = aOther.IsFull;
            IsCommunity = aOther.IsCommunity;
        }

        /// <summary>
        /// LCID of the culture the language was defined with.
        /// </summary>
        public int LanguageId { get; private set; }

        /// <summary>
        /// Specific culture of the language; FindLanguage matches against it first.
        /// </summary>
        public CultureInfo SpecificCulture { get; private set; }

        /// <summary>
        /// The neutral culture of the language.
        /// </summary>
        public CultureInfo Culture { get; private set; }

        /// <summary>
        /// All texts are translated (not only some).
        /// </summary>
        public bool IsFull { get; private set; }

        /// <summary>
        /// Translated by the community.
        /// </summary>
        public bool IsCommunity { get; private set; }
    }
}
