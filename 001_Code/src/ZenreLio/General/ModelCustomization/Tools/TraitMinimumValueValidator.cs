using System;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Flags values below the limit held in LimitProperty. Value and limit share one type and are
    /// compared as they are.
    /// </summary>
    public abstract class TraitMinimumValueValidator<TValueType> : TraitLimitValidator<TValueType, TValueType, TValueType> where TValueType : IComparable<TValueType>
    {
        #region Constructors
        protected TraitMinimumValueValidator(string aPropertyToValidate, string aLimitProperty, bool aIsFatal) : base(aPropertyToValidate,
                                                                                                                aLimitProperty,
                                                                                                                val => val,
                                                                                                                val => val,
                                                                                                                "Elravo.ModelsEx.TraitValidators.Messages.TraitMinimumValueValidator.Caption",
                                                                                                                aIsFatal)
        {

        }
        #endregion

        #region TraitValidatorBase<TValueType> Members
        /// <summary>
        /// This method is used to validate an element with the constraints given by the meta data defined on the trait.
        /// </summary>
        /// <param name="aTraitOverride">The override that contains the element to validate.</param>
        /// <param name="aValueToValidate">The single element of the collection that shall be validated.</param>
        /// <returns>The validation result if the single value is not valid, null otherwise.</returns>
        public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
        {
            // A null value passes, so an unset value is not reported as too small.
            if (aValueToValidate == null)
            {
                return null;
            }

            // The cast throws if the value is not of TValueType.
            TValueType valueToValidate = (TValueType)aValueToValidate;

            int compResult = CompareTo(aTraitOverride, valueToValidate);

            // Only -1 fails, so a value equal to the limit passes. For example, with a limit of 5,
            // the value 5 passes and 3 fails.
            if (compResult == -1)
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
