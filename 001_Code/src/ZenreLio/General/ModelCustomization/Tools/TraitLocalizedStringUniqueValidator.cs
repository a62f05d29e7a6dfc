using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Utils;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Compares the resolved string of the localized text with the same property on the other
    /// models. The getter maps a null text to null, and a null value is never reported as a
    /// duplicate.
    /// </summary>
    public abstract class TraitLocalizedStringUniqueValidator : TraitPropertyUniqueValidator<ElravoMultiLanguageText, string>
    {
        protected TraitLocalizedStringUniqueValidator(string aPropertyToValidate, System.Func<TraitOverride, IEnumerable<TraitOverride>> aComparedModels, bool aIsFatal) : base(aPropertyToValidate,
                                                                                                        multiLangText => (multiLangText != null ? LocalizationHelper.Instance.GetText(multiLangText) : null),
                                                                                                        aComparedModels,
                                                                                                        "Elravo.ModelsEx.TraitValidators.Messages.TraitLocalizedStringUniqueValidator.Caption",
                                                                                                        aIsFatal)
        {

        }
    }
}
