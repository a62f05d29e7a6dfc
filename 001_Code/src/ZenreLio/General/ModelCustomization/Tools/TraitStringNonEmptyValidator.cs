using System.Collections.Generic;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Empty and null strings both fail. Null is caught by the missing-value check in the base
    /// class.
    /// </summary>
    public abstract class TraitStringNonEmptyValidator : TraitPropertyUnequalsValidator<string, string>
    {
        #region Constructors
        protected TraitStringNonEmptyValidator(string aPropertyToValidate, bool aIsFatal) : base(aPropertyToValidate, str => str, new List<string>{string.Empty, null}, "Elravo.ModelsEx.TraitValidators.Messages.TraitStringNonEmptyValidator.Caption", aIsFatal)
        {
            
        }
        #endregion
    }
}
