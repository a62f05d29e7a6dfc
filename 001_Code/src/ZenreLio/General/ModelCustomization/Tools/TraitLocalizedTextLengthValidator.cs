using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Utils;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Compares the character count of the resolved text with an integer limit held in
    /// LimitProperty.
    /// </summary>
    public abstract class TraitLocalizedTextLengthValidator : TraitLimitValidator<ElravoMultiLanguageText, int, int>
    {
        #region Constructors
        protected TraitLocalizedTextLengthValidator(string aPropertyToValidate, string aLimitProperty, bool aIsFatal) : base(aPropertyToValidate,
                                                                                                        aLimitProperty,
                                                                                                        multiLangText => LocalizationHelper.Instance.GetText(multiLangText).Length,
                                                                                                        length => length,
                                                                                                        "Elravo.ModelsEx.TraitValidators.Messages.TraitLocalizedTextLengthValidator.Caption",
                                                                                                        aIsFatal)
        {

        }
        #endregion

        #region TraitValidatorBase<TValueType> Members
        public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
        {
            ElravoMultiLanguageText multiLanguageText = aValueToValidate as ElravoMultiLanguageText;

            // Null text is not measured, so a missing value passes this check.
            if (multiLanguageText == null)
            {
                return null;
            }

            int compResult = CompareTo(aTraitOverride, multiLanguageText);

            // Only a result of 1 means the text is longer than the limit. For example, with a
            // limit of 10, a 12-character text fails and a 10-character text passes.
            if (compResult == 1)
            {
                return new TraitValidationResult(PropertyToValidate, LimitProperty, MessageLId, IsFatal, ContextMessageLId, ContextMessageElements(aTraitOverride), this);
            }

            return null;
        }

        public override TraitValidationResult Validate(TraitOverride aTraitOverride)
        {
            return Validate(aTraitOverride, GetValueToValidate(aTraitOverride));
        }
        #endregion
    }
}
