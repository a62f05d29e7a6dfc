using System.Collections.Generic;
using System.Globalization;
using Elravo.Localization;

namespace ZalreZo.Localization
{
    /// <summary>
    /// The texts of the application in all languages, with the language fallbacks of its <see cref="Setup"/>.
    /// </summary>
    public class ApplicationTextRepository
    {
        private readonly Dictionary<string, MultiLanguageText> mTexts = new Dictionary<string, MultiLanguageText>();

        public ApplicationTextRepository()
        {
            Setup = new TextRepositorySetup();
            CurrentCulture = CultureInfo.CurrentUICulture;
        }

        public TextRepositorySetup Setup { get; private set; }

        /// <summary>
        /// The culture set last; it picks the language of the texts and formats the arguments.
        /// </summary>
        public CultureInfo CurrentCulture { get; private set; }

        /// <summary>
        /// The text of aKey; with a context, only if it has that usage context. Null if absent.
        /// </summary>
        public MultiLanguageText this[string aKey, string aContext]
        {
            get
            {
                MultiLanguageText lText;
                if (aKey != null && mTexts.TryGetValue(aKey, out lText) && (aContext == null || aContext == lText.UsageContext))
                {
                    return lText;
                }
                return null;
            }
        }

        public void Add(MultiLanguageText aText)
        {
            mTexts[aText.Key] = aText;
        }

        /// <summary>
        /// Removes all texts and languages.
        /// </summary>
        public void Clear()
        {
            mTexts.Clear();
            Setup.Clear();
        }

        public void SetCulture(CultureInfo aCulture)
        {
            CurrentCulture = aCulture;
        }

        /// <summary>
        /// The text of aKey in the current language, else in its fallbacks, else in the default language,
        /// else the key; formatted with aArgs if any.
        /// </summary>
        public string LocalizeString(string aKey, params object[] aArgs)
        {
            return LocalizeString(aKey, CurrentCulture, aArgs);
        }

        /// <summary>
        /// As <see cref="LocalizeString(string, object[])"/>, in the language of aCulture.
        /// </summary>
        public string LocalizeString(string aKey, CultureInfo aCulture, params object[] aArgs)
        {
            string lText = Lookup(aKey, aCulture);
            return aArgs == null || aArgs.Length == 0 ? lText : string.Format(aCulture, lText, aArgs);
        }

        /// <summary>
        /// The text of aKey in the current language, unformatted (braces stay as they are).
        /// </summary>
        public string LocalizeStringNoFormat(string aKey)
        {
            return Lookup(aKey, CurrentCulture);
        }

        private string Lookup(string aKey, CultureInfo aCulture)
        {
            string lText = null;
            MultiLanguageText lEntry = this[aKey, null];
            if (lEntry != null)
            {
                LanguageInfo lLanguage = Setup.FindLanguage(aCulture);
                for (int i = 0; lText == null && lLanguage != null && i < Setup.Languages.Count; i++)
                {
                    lText = lEntry.GetString(lLanguage.LanguageId);
                    lLanguage = Setup.GetLanguageFallback(lLanguage);
                }
                if (lText == null && Setup.DefaultLanguage != null)
                {
                    lText = lEntry.GetString(Setup.DefaultLanguage.LanguageId);
                }
            }
            return lText ?? aKey;
        }
    }
}
