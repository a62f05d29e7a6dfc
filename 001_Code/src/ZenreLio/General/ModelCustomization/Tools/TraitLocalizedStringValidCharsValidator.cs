using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.Utils;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Reports text that contains any character from the list held in DisallowedCharsProperty.
    /// </summary>
    public abstract class TraitLocalizedStringValidCharsValidator : TraitValidatorBase<ElravoMultiLanguageText>
    {
        public string DisallowedCharsProperty { get; private set; }

        protected TraitLocalizedStringValidCharsValidator(string aPropertyToValidate, string aDisallowedCharsProperty, bool aIsFatal) : base(aPropertyToValidate, "Elravo.ModelsEx.TraitValidators.Messages.TraitLocalizedStringValidCharsValidator.Caption", aIsFatal)
        {
            DisallowedCharsProperty = aDisallowedCharsProperty;
        }

        public List<char> GetDisallowedChars(TraitOverride aTraitOverride)
        {
            return TraitManager.Instance.GetResolvedUserMetaData<List<char>>(aTraitOverride, DisallowedCharsProperty, TraitOverrideMetaData.MetaDataTypes.Value);
        }

        public override bool HasNecessaryInformation(TraitOverride aTraitOverride, bool aForceModelLevel = false)
        {
            // The model-level flag is not passed on, so the checked property and the character
            // list both need a user override.
            return base.HasNecessaryInformation(aTraitOverride, false) && HasNecessaryInformation(aTraitOverride, DisallowedCharsProperty);
        }

        public override TraitValidationResult Validate(TraitOverride aTraitOverride)
        {
            return Validate(aTraitOverride, GetValueToValidate(aTraitOverride));
        }

        public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
        {
            ElravoMultiLanguageText multiLangText = aValueToValidate as ElravoMultiLanguageText;

            // A missing or non-localized value is not checked here.
            if (multiLangText == null)
            {
                return null;
            }

            string textToValidate = LocalizationHelper.Instance.GetText(multiLangText);

            List<char> disallowedChars = GetDisallowedChars(aTraitOverride);

            // For example, disallowed characters '/' and ';' with the text "a/b" give a violation.
            // An empty list never does.
            if (disallowedChars.Any(currChar => textToValidate.Contains(currChar)))
            {
                // The character list property is reported as the violated property, so the message
                // can name it.
                return new TraitValidationResult(PropertyToValidate, DisallowedCharsProperty, MessageLId, IsFatal, ContextMessageLId, ContextMessageElements(aTraitOverride), this);
            }

            return null;
        }
    }
}
