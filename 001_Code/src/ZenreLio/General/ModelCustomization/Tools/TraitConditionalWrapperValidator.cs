using System;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Runs the wrapped validator only when Evaluator accepts the resolved value of
    /// ConditionProperty; otherwise the property counts as valid.
    /// </summary>
    public abstract class TraitConditionalWrapperValidator<TConditionValueType, TValidatorType> : TraitValidatorBase<object> where TValidatorType : ITraitValidator
    {
        #region Members
        private readonly TValidatorType mWrappedValidator;
        #endregion

        #region Properties
        public string ConditionProperty { get; private set; }

        public Predicate<TConditionValueType> Evaluator { get; private set; }
        #endregion

        #region Constructors
        protected TraitConditionalWrapperValidator(string aPropertyToValidate, string aConditionProperty, Predicate<TConditionValueType> aEvaluator, string aMessageLId, bool aIsFatal, params object[] aWrappedValidatorArgs) : base(aPropertyToValidate, aMessageLId, aIsFatal)
        {
            Evaluator = aEvaluator;

            // The wrapped validator is built by reflection, so TValidatorType needs a public
            // constructor that matches aWrappedValidatorArgs, or construction throws.
            mWrappedValidator = (TValidatorType)Activator.CreateInstance(typeof(TValidatorType), aWrappedValidatorArgs);

            ConditionProperty = aConditionProperty;
        }
        #endregion

        #region Methods
        public TConditionValueType GetConditionValue(TraitOverride aTraitOverride)
        {
            return TraitManager.Instance.GetResolvedUserMetaData<TConditionValueType>(aTraitOverride, ConditionProperty, TraitOverrideMetaData.MetaDataTypes.Value);
        }
        #endregion

        #region TraitValidatorBase<TValueType> Members
        public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
        {
            bool evalResult = Evaluator(GetConditionValue(aTraitOverride));

            // A false condition returns null, which is the same result as a passing validation.
            if (evalResult)
            {
                return mWrappedValidator.Validate(aTraitOverride, aValueToValidate);
            }

            return null;
        }

        public override TraitValidationResult Validate(TraitOverride aTraitOverride)
        {
            bool evalResult = Evaluator(GetConditionValue(aTraitOverride));

            if (evalResult)
            {
                return mWrappedValidator.Validate(aTraitOverride);
            }

            return null;
        }

        public override bool HasNecessaryInformation(TraitOverride aTraitOverride, bool aForceModelLevel = false)
        {
            // At model level the condition property does not need a user override; the wrapped
            // validator still has to have its own information.
            return (aForceModelLevel || HasNecessaryInformation(aTraitOverride, ConditionProperty))
                    && mWrappedValidator.HasNecessaryInformation(aTraitOverride, aForceModelLevel);
        }
        #endregion
    }
}
