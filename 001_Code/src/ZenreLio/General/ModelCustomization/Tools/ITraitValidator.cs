using System.Collections.Generic;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Interface for implementing trait-ti-property validators
    /// </summary>
    public interface ITraitValidator
    {
        /// <summary>
        /// Validates the given trait and the registered propertyToValidate
        /// </summary>
        /// <returns>A TraitValidationResult containing all error messages.</returns>        
        TraitValidationResult Validate(TraitOverride aTraitOverride);

        /// <summary>
        /// The property name to validate.
        /// </summary>
        string PropertyToValidate { get; }

        /// <summary>
        /// Validates the given trait and the given value without consulting the custom properties
        /// </summary>
        /// <param name="aTraitOverride">Used to obtain the TraitValue and other necessary information (e.g. child models).</param>
        /// <param name="aValueToValidate">The value that should be validate.</param>
        /// <returns>A TraitValidationResult containing all error messages.</returns>        
        TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate);

        /// <summary>
        /// Returns all properties necessary for validation that might be changed during a property transaction (such as EditCustomProperty).
        /// Is used by the IDecorators OnPropertiesChanged method to check for potential 
        /// </summary>
        List<string> DependentProperties { get; }

        /// <summary>
        /// aForceModelLevel defaults to false. The default is compiled into each call site, so
        /// callers that omit the flag must be rebuilt for a change to the default to reach them.
        /// </summary>
        bool HasNecessaryInformation(TraitOverride aTraitOverride, bool aForceModelLevel = false);

    }
}
