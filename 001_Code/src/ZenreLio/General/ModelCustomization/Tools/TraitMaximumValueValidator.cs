using System;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Flags values above the limit held in LimitProperty. Value, limit and comparison all use the
    /// same type, so the getters pass the values through unchanged.
    /// </summary>
    public abstract class TraitMaximumValueValidator<TValueType> : TraitLimitValidator<TValueType, TValueType, TValueType> where TValueType : IComparable<TValueType>
    {
        #region Constructors
        protected TraitMaximumValueValidator(string aPropertyToValidate, string aLimitProperty, bool aIsFatal) : base(aPropertyToValidate,
                                                                                                                aLimitProperty,
                                                                                                                val => val,
                                                                                                                val => val,
                                                                                                                "Elravo.ModelsEx.TraitValidators.Messages.TraitMaximumValueValidator.Caption",
                                                                                                                aIsFatal)
        {

        }
        #endregion

        #region TraitValidatorBase<TValueType> Members
        public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
        {
            // A null value is never compared, so an unset value passes.
            if (aValueToValidate == null)
            {
                return null;
            }

            int compResult = CompareTo(aTraitOverride, (TValueType)aValueToValidate);

            // Results of 0 and -1 pass. For example, with a limit of 5, the values 5 and 3 pass
            // and 7 fails.
            if (compResult != 1)
            {
                return null;
            }

            return new TraitValidationResult(PropertyToValidate, LimitProperty, MessageLId, IsFatal, ContextMessageLId, ContextMessageElements(aTraitOverride), this);
        }

        public override TraitValidationResult Validate(TraitOverride aTraitOverride)
        {
            return Validate(aTraitOverride, GetValueToValidate(aTraitOverride));
        }
        #endregion
    }
}
