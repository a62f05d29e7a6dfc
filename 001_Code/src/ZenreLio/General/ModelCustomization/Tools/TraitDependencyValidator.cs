using System.Collections.Generic;
using System.Linq;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Never reports a violation. It exists only to publish DependentProperties for the trait.
    /// </summary>
    public class TraitDependencyValidator : TraitValidatorBase<object>
    {
        #region Members
        private readonly List<string> mDependentProperties;
        #endregion

        #region Constructors
        protected TraitDependencyValidator(string aPropertyToValidate, IEnumerable<string> aDependentProperties) : base(aPropertyToValidate, string.Empty, false)
        {
            // Copied once, so later changes to the source sequence are not seen.
            mDependentProperties = aDependentProperties.ToList();
        }
        #endregion

        #region TraitValidatorBase<TValueType> Members
        public override TraitValidationResult Validate(TraitOverride aTraitOverride)
        {
            //Do nothing, traits containing this validator should be validated if any dependent property was changed
            return null;
        }

        public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
        {
            //Do nothing, traits containing this validator should be validated if any dependent property was changed
            return null;
        }

        public override List<string> DependentProperties
        {
            get
            {
                // The same list instance is returned on every call, so a caller that modifies it
                // changes this validator.
                return mDependentProperties;
            }
        }
        #endregion
    }
}
