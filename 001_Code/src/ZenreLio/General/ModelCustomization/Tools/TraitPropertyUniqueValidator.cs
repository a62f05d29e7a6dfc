using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Reports a violation when another model from ComparedModels has the same mapped value.
    /// </summary>
    public abstract class TraitPropertyUniqueValidator<TValueType, TCompareType> : TraitValidatorBase<TValueType>
    {
        #region Properties
        public Func<TValueType, TCompareType> ValueGetter { get; private set; }

        public Func<TraitOverride, IEnumerable<TraitOverride>> ComparedModels { get; private set; }
        #endregion

        #region Constructors
        protected TraitPropertyUniqueValidator(string aPropertyToValidate, Func<TValueType, TCompareType> aValueGetter, Func<TraitOverride, IEnumerable<TraitOverride>> aComparedModels, string aMessageLId, bool aIsFatal) : base(aPropertyToValidate, aMessageLId, aIsFatal)
        {
            ValueGetter = aValueGetter;

            ComparedModels = aComparedModels;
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
            if( aValueToValidate == null )
            {
                return null;
            }

            // This overload expects the value that ValueGetter has already mapped, not the raw
            // property value, and the cast throws otherwise.
            TCompareType valueToValidate = (TCompareType)aValueToValidate;
            
            // The model itself is excluded by reference. Models without a user override of the
            // property are skipped, so unset values never count as duplicates.
            if (ComparedModels(aTraitOverride).Where(model => model != aTraitOverride 
                                                            && HasNecessaryInformation(model, PropertyToValidate))
                                              .Any(model => ValueGetter(GetValueToValidate(model)).Equals(valueToValidate)))
            {
                return new TraitValidationResult(PropertyToValidate, string.Empty, MessageLId, IsFatal, ContextMessageLId, ContextMessageElements(aTraitOverride), this);
            }

            return null;
        }

        public override TraitValidationResult Validate(TraitOverride aTraitOverride)
        {
            // Maps the value first so that both overloads receive and compare TCompareType values.
            TCompareType valueToValidate = ValueGetter(GetValueToValidate(aTraitOverride));

            return Validate(aTraitOverride, valueToValidate);
        }
        #endregion
    }
}
