using Elravo.ModelFramework;

using System;
using System.Linq;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>(Abstract) trait{double} validator for precision validation.</summary>
    public abstract class TraitNumberPrecisionValidator : TraitValidatorBase<double>
    {
        #region Construction

        /// <summary>Constructor</summary>
        /// <param name="aPropertyToValidate">The name of the property to validate.</param>
        /// <param name="aPrecisionProperty">The name of the property holding the precision.</param>
        /// <param name="aIsFatal">Whether the validation result is fatal or not.</param>
        /// <seealso cref="ZenreLio.General.ModelCustomization.Tools.TraitValidatorBase{System.Double}.TraitValidatorBase(System.String, System.String, System.Boolean)"/>
        protected TraitNumberPrecisionValidator(string aPropertyToValidate, string aPrecisionProperty,
            bool aIsFatal)
            : base(aPropertyToValidate, "Elravo.ModelsEx.TraitValidators.Messages.TraitNumberPrecisionValidator.Caption", 
                aIsFatal)
        {
            PrecisionProperty = aPrecisionProperty;
        }
        #endregion Construction

        #region Properties
        /// <summary>Gets the name of the Precision property.</summary>
        public string PrecisionProperty { get; private set; }
        #endregion Properties

        #region Methods
        /// <summary>Gets the precision value that should be used.</summary>
        /// <param name="aTraitOverride">The trait override.</param>
        /// <returns>The precision value.</returns>
        protected int GetPrecisionValue (TraitOverride aTraitOverride)
        {
            return TraitManager.Instance.GetResolvedUserMetaData<int>(aTraitOverride, PrecisionProperty, TraitOverrideMetaData.MetaDataTypes.Value);
        }

        /// <summary>
        /// Validates a trait based on the specified trait override and the provided value.
        /// 
        /// The value is usually taken from the trait override itself, but can also be hardcoded to be
        /// the evaluation result of a condition predicate.
        /// </summary>
        /// <param name="aTraitOverride">The trait override to base the validation on.</param>
        /// <param name="aValueToValidate">The value that is to be validated</param>
        /// <returns>Null if validation did not encounter any problems, a validation result otherwise</returns>
        public override TraitValidationResult Validate (TraitOverride aTraitOverride, object aValueToValidate)
        {
            // A missing value always passes; mandatory checks are handled by a separate validator.
            if (aValueToValidate == null)
            {
                return null;
            }

            // Unboxing requires a boxed double; a boxed int or float throws InvalidCastException.
            var valueToValidate = (double)aValueToValidate;

            // Decimal avoids binary fractions in the remainder test. Convert.ToDecimal throws
            // OverflowException for NaN, infinity or magnitudes beyond the decimal range.
            var inputDecimal = Convert.ToDecimal(valueToValidate);

            var precisionValue = GetPrecisionValue(aTraitOverride);
            
            // Moves the allowed digits left of the point. For example, 3.14159 with precision 2
            // gives 314.159 and a rest of 0.159.
            var shiftedInput = inputDecimal * (decimal)System.Math.Pow(10.0, precisionValue);
            var rest = Math.Abs(shiftedInput - Math.Truncate(shiftedInput));

            // Uses the distance to the nearest integer, so 314.999 becomes 0.001. A value sitting
            // just below a whole number, as binary rounding can produce, is measured correctly.
            if (rest > new decimal(0.5))
            {
                rest = new decimal(1.0) - rest;
            }

            // Tolerance of 1e-8. For example, 3.14 with precision 2 gives 314.00, a rest of 0, and
            // passes.
            if (rest > new decimal(0.00000001))
            {
                return new TraitValidationResult(
                    PropertyToValidate,
                    PrecisionProperty,
                    MessageLId,
                    IsFatal,
                    ContextMessageLId,
                    ContextMessageElements(aTraitOverride),
                    this
                );
            }

            return null;
        }

        /// <summary>Validates a trait based on the specified trait override.</summary>
        /// <param name="aTraitOverride">The trait override to base the validation on.</param>
        /// <returns>
        /// Null if validation did not encounter any problems, a validation result otherwise
        /// </returns>
        public override TraitValidationResult Validate (TraitOverride aTraitOverride)
        {
            // The stored value goes through the same path as an explicitly supplied one.
            return Validate(aTraitOverride, GetValueToValidate(aTraitOverride));
        }

        /// <summary>Query if the given trait override has the necessary information to validate the trait.</summary>
        /// <param name="aTraitOverride">The trait override needed to retrieve the validation information.</param>
        /// <param name="aForceModelLevel">(Optional) Whether or not to force model level information retrieval.</param>
        /// <returns>True if it has necessary information, false if not.</returns>
        public override bool HasNecessaryInformation(TraitOverride aTraitOverride, bool aForceModelLevel = false)
        {
            // Both the value and the precision metadata must be available before validation can
            // run.
            return base.HasNecessaryInformation(aTraitOverride, aForceModelLevel) 
                && HasNecessaryInformation(aTraitOverride, PrecisionProperty);
        }
        #endregion Methods
    }
}
