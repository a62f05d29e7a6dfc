// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Elravo.Localization;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Localization;
using ZalreZo.Localization;
using ZalreZo.Manifests;

namespace Elravo.ModelFramework.Utils
{
    /// <summary>Reads and writes the texts of models per language (the language of the text repository).</summary>
    public class LocalizationHelper
    {
        /// <summary>Language id of unlocalized texts: the invariant culture (the project's CommonConsts.sUnlocalizedStringLanguageId).</summary>
        internal const int cUnlocalizedLanguageId = 127;

        private static readonly LocalizationHelper sInstance = new LocalizationHelper();

        public static LocalizationHelper Instance
        {
            get { return sInstance; }
        }

        /// <summary>The text of the model's property in the current language ("" if none).</summary>
        public string GetText(BaseModel aModel, string aPropertyName)
        {
            return GetText(GetMultiLanguageText(aModel, aPropertyName) as ElravoMultiLanguageText);
        }

        public string GetText<T>(BaseModel aModel, Expression<Func<T>> aProperty)
        {
            return GetText(aModel, PropertyChangedNotifier.GetPropertyName(aProperty));
        }

        /// <summary>Unlocalized: the unlocalized entry; localized: the current language, its fallbacks, the default language; else any entry.</summary>
        public string GetText(ElravoMultiLanguageText aText)
        {
            if (aText == null)
            {
                return string.Empty;
            }
            string text;
            IEnumerable<int> ids = aText.IsLocalized ? GetLanguageChain() : new[] { cUnlocalizedLanguageId }.Concat(GetLanguageChain());
            foreach (int id in ids.Concat(new[] { cUnlocalizedLanguageId }).Concat(aText.Strings.Keys.ToList()))
            {
                if (aText.Strings.TryGetValue(id, out text) && text != null)
                {
                    return text;
                }
            }
            return string.Empty;
        }

        /// <summary>The entry of exactly that language ("" if none).</summary>
        public string GetText(ElravoMultiLanguageText aText, int aLanguageId)
        {
            string text;
            return aText != null && aText.Strings.TryGetValue(aLanguageId, out text) && text != null ? text : string.Empty;
        }

        /// <summary>Sets the text of the model's property in the current language, adding its multi-language text if needed.</summary>
        public void SetText(BaseModel aModel, string aPropertyName, string aValue)
        {
            SetText(GetOrAddMultiLanguageText(aModel, aPropertyName), aValue);
        }

        public void SetText<T>(BaseModel aModel, Expression<Func<T>> aProperty, string aValue)
        {
            SetText(aModel, PropertyChangedNotifier.GetPropertyName(aProperty), aValue);
        }

        /// <summary>Sets the text in the current language (the unlocalized entry if the text is not localized).</summary>
        public void SetText(ElravoMultiLanguageText aText, string aValue)
        {
            SetText(aText, aValue, aText.IsLocalized ? GetLanguageChain().First() : cUnlocalizedLanguageId);
        }

        /// <summary>Sets the entry of that language (through the custodians, undoable); null removes it.</summary>
        public void SetText(ElravoMultiLanguageText aText, string aValue, int aLanguageId)
        {
            aText.DoInCustodianMode(t =>
            {
                if (aValue == null)
                {
                    t.Strings.Remove(aLanguageId);
                }
                else
                {
                    t.Strings[aLanguageId] = aValue;
                }
            });
        }

        /// <summary>The multi-language text of the model's property, null if it has none.</summary>
        public IMultiLanguageText GetMultiLanguageText(BaseModel aModel, string aPropertyName)
        {
            CustodianObservableModelDictionary<string, ElravoMultiLanguageText> texts = GetLocalizedStrings(aModel);
            ElravoMultiLanguageText text;
            return texts != null && aPropertyName != null && texts.TryGetValue(aPropertyName, out text) ? text : null;
        }

        public ElravoMultiLanguageText GetOrAddMultiLanguageText(BaseModel aModel, string aPropertyName)
        {
            ElravoMultiLanguageText text = GetMultiLanguageText(aModel, aPropertyName) as ElravoMultiLanguageText;
            if (text == null)
            {
                CustodianObservableModelDictionary<string, ElravoMultiLanguageText> texts = GetLocalizedStrings(aModel);
                if (texts == null)
                {
                    throw new ArgumentException(aModel + " keeps no texts per language", nameof(aModel));
                }
                text = ModelGenerator.Make<ElravoMultiLanguageText>(aModel);
                aModel.DoInCustodianMode(m => texts[aPropertyName] = text);
            }
            return text;
        }

        public bool GetIsLocalized(ICustodianMultiLanguageText aText)
        {
            ElravoMultiLanguageText text = aText as ElravoMultiLanguageText;
            return text != null && text.IsLocalized;
        }

        /// <summary>Sets IsLocalized through the custodians (undoable).</summary>
        public void SetIsLocalizedWithCustodians(ICustodianMultiLanguageText aText, bool aIsLocalized)
        {
            ((ElravoMultiLanguageText)aText).IsLocalized = aIsLocalized;
        }

        private static CustodianObservableModelDictionary<string, ElravoMultiLanguageText> GetLocalizedStrings(BaseModel aModel)
        {
            return (aModel as IModelWithLocalizedStrings)?.LocalizedStrings ?? (aModel as ICLocalizedStrings)?.LocalizedStrings;
        }

        /// <summary>The current language, its fallbacks and the default language of the text repository.</summary>
        private static IEnumerable<int> GetLanguageChain()
        {
            ApplicationTextRepository repository = RootModel.Instance?.TextRepository ?? ApplicationManifest.Instance?.TextRepository;
            CultureInfo culture = repository?.CurrentCulture ?? CultureInfo.CurrentUICulture;
            TextRepositorySetup setup = repository?.Setup;
            LanguageInfo language = setup?.FindLanguage(culture);
            yield return language != null ? language.LanguageId : culture.LCID;
            HashSet<int> seen = new HashSet<int>();
            while (language != null && seen.Add(language.LanguageId))
            {
                language = setup.GetLanguageFallback(language);
                if (language != null)
                {
                    yield return language.LanguageId;
                }
            }
            if (setup?.DefaultLanguage != null)
            {
                yield return setup.DefaultLanguage.LanguageId;
            }
        }
    }
}
