/*
 * Mandatory-value check built on TraitConditionalWrapperValidator. The IsMandatory metadata is the
 * condition, an identity lambda turns it into the bool, and a TraitPropertyOverridenValidator
 * using the given predicate is the wrapped check on the model layer. Both Validate overloads
 * report failure with IsMandatory as the related property.
 */
using Elravo.ModelFramework;
using System;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public abstract class TraitMandatoryPropertyValidator<TValueType> : TraitConditionalWrapperValidator<bool, TraitPropertyOverridenValidator<TValueType>>
    {
        #region Construction

        protected TraitMandatoryPropertyValidator (
                string aPropertyToValidate,
                Predicate<TValueType> aOverridenPredicate,
                bool aIsFatal)
            : base(
                aPropertyToValidate,
                "IsMandatory",
                conditionValue => conditionValue,
                "Elravo.ModelsEx.TraitValidators.Messages.TraitMandatoryValueValidator.Caption",
                aIsFatal,
                aPropertyToValidate,
                TraitOverrideMetaData.MetaDataTypes.Value,
                TraitOverride.TraitLayers.Model,
                aOverridenPredicate,
                string.Empty,
                false
            )
        {
        }

        #endregion

        #region Methods

        public override TraitValidationResult Validate (TraitOverride aTraitOverride, object aValueToValidate)
        {
            // With the identity evaluator, isMandatory is simply the condition value read for this
            // override.
            var isMandatory = Evaluator(GetConditionValue(aTraitOverride));

            // error: value is not set but mandatory
            if (aValueToValidate == null && isMandatory)
            {
                return new TraitValidationResult (
                    PropertyToValidate,
                    "IsMandatory",
                    MessageLId,
                    IsFatal,
                    ContextMessageLId,
                    ContextMessageElements (aTraitOverride),
                    this
                );
            }

            // A null value on a trait that is not mandatory, and any non-null value, yield no
            // result.
            return null;
        }

        public override TraitValidationResult Validate (TraitOverride aTraitOverride)
        {
            // Any result from the wrapped check is discarded and rebuilt, so the caller always
            // sees this validator's message with IsMandatory as the related property.
            var predicateResult = base.Validate (aTraitOverride);

            if (predicateResult != null)
            {
                return new TraitValidationResult (
                    PropertyToValidate,
                    "IsMandatory",
                    MessageLId,
                    IsFatal,
                    ContextMessageLId,
                    ContextMessageElements (aTraitOverride),
                    this
                );
            }
            else
            {
                return null;
            }

        }

        #endregion

    }
}
