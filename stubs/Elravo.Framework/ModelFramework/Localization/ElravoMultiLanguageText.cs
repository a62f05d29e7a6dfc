// Replacement of the maker's framework, written from this project's callers.
using System.Collections.Generic;
using Elravo.Localization;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Schema;

namespace Elravo.ModelFramework.Localization
{
    /// <summary>A text of a model per language (LCID -> text); an unlocalized text lives under one fixed language id.</summary>
    public class ElravoMultiLanguageText : BusinessModel, IMultiLanguageText, ICustodianMultiLanguageText
    {
        private readonly CustodianObservableDictionary<int, string> mStrings;
        private bool mIsLocalized = true;

        public ElravoMultiLanguageText()
        {
            mStrings = new CustodianObservableDictionary<int, string>(this, "Strings");
        }

        public IDictionary<int, string> Strings
        {
            get { return mStrings; }
        }

        /// <summary>False: one text for all languages.</summary>
        public bool IsLocalized
        {
            get { return mIsLocalized; }
            set { Custodians.Instance.SettingValue(this, "IsLocalized", mIsLocalized, value, aVal => mIsLocalized = aVal); }
        }
    }

    [InterfaceId(19)]
    public interface ICLocalizedStrings : IContract
    {
        IInterfaceSchema LocalizedStringsInterfaceSchema { get; }
        [PropertyId(1)]
        CustodianObservableModelDictionary<string, ElravoMultiLanguageText> LocalizedStrings { get; }
    }

    /// <summary>A model whose texts (DisplayName, Text ...) are kept per language under their property names.</summary>
    public interface IModelWithLocalizedStrings
    {
        ulong Id { get; }
        CustodianObservableModelDictionary<string, ElravoMultiLanguageText> LocalizedStrings { get; }
    }
}
