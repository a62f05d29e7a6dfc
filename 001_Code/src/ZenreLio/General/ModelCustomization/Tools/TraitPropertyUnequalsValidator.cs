using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Reports a violation when the mapped value equals any entry of CompareValues, which act as a
    /// list of forbidden values.
    /// </summary>
    public abstract class TraitPropertyUnequalsValidator<TValueType, TCompareType> : TraitValidatorBase<TValueType>
    {
        #region Properties
        public Func<TValueType, TCompareType> ValueGetter { get; private set; }

        public List<TCompareType> CompareValues { get; private set; }
        #endregion

        #region Constructors
        protected TraitPropertyUnequalsValidator(string aPropertyToValidate, Func<TValueType, TCompareType> aValueGetter, List<TCompareType> aCompareValues, string aMessageLId, bool aIsFatal) : base(aPropertyToValidate, aMessageLId, aIsFatal)
        {

            ValueGetter = aValueGetter;

            CompareValues = aCompareValues;
        }
        #endregion

        #region TraitValidatorBase<TValueType> Members
        /// <summary>
        /// This method is used to validate any single element of an collection of TValueType. In contrast to the other
        /// overload of this method the only difference is the added parameter.
        /// </summary>
        /// <param name="aTraitOverride">The override that contains the collection to validate.</param>
        /// <param name="aValueToValidate">The single element of the collection that shall be validated.</param>
        /// <returns>The validation result if the single value is not valid, null otherwise.</returns>
        public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
        {
            // A null value passes here even when null is listed in CompareValues. Only the other
            // overload treats a missing value as invalid.
            if (aValueToValidate == null)
            {
                return null;
            }

            TValueType value = (TValueType)aValueToValidate;

            if( CompareValues.Any( ( TCompareType compareValue ) => ValueGetter( value ).Equals( compareValue ) ) )
            {
                return new TraitValidationResult(PropertyToValidate, string.Empty, MessageLId, IsFatal, ContextMessageLId, ContextMessageElements(aTraitOverride), this);
            }

            return null;
        }

        public override TraitValidationResult Validate(TraitOverride aTraitOverride)
        {
            bool isInvalid = false;

            //If null was set in the list of comparable values, a missing value is invalid as well - that is the case if no user metadata were defined yet
            if (CompareValues.Cast<object>().Contains(null) && !HasNecessaryInformation(aTraitOverride, PropertyToValidate))
            {
                isInvalid = true;
            }
            else
            {
                TValueType valueToValidate = GetValueToValidate(aTraitOverride);

                // A null entry of CompareValues does not match a non-null value here, because
                // Equals(null) is false for it.
                if(CompareValues.Any(( TCompareType compareValue ) => ValueGetter( valueToValidate ).Equals( compareValue ) ) )
                {
                    isInvalid = true;
                }
            }

            if (isInvalid)
            {
                return new TraitValidationResult(PropertyToValidate, string.Empty, MessageLId, IsFatal, ContextMessageLId, ContextMessageElements(aTraitOverride), this);
            }

            return null;
        }

        /// <summary>
        /// Always true, so Validate is always called and can report a missing value itself.
        /// </summary>
        public override bool HasNecessaryInformation(TraitOverride aTraitOverride, bool aForceModelLevel = false)
        {
            //See comment in overridden Validate() method
            return true;
        }
        #endregion
    }
}
