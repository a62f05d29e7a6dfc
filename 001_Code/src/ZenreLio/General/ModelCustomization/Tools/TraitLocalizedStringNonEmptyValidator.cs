using System.Collections.Generic;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Utils;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Treats text whose resolved string is empty or null as a violation.
    /// </summary>
    public abstract class TraitLocalizedStringNonEmptyValidator : TraitPropertyUnequalsValidator<ElravoMultiLanguageText, string>
    {
        #region Constructors
        protected TraitLocalizedStringNonEmptyValidator(string aPropertyToValidate, bool aIsFatal)
            : base(aPropertyToValidate,
                    multiLangText => LocalizationHelper.Instance.GetText(multiLangText),
                    new List<string> { string.Empty, null },
                    "Elravo.ModelsEx.TraitValidators.Messages.TraitLocalizedStringNonEmptyValidator.Caption",
                    aIsFatal)
        {
            
        }
        #endregion
    }
}
