using System.Collections.Generic;
using Elravo.ModelFramework;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Uniqueness check on a string property. The string itself is the comparison key, and the
    /// message id is fixed to the caption.
    /// </summary>
    public abstract class TraitStringUniqueValidator : TraitPropertyUniqueValidator<string, string>
    {
        protected TraitStringUniqueValidator(string aPropertyToValidate, System.Func<TraitOverride, IEnumerable<TraitOverride>> aComparedModels, bool aIsFatal) : base(aPropertyToValidate,
                                                                                                        str => str,
                                                                                                        aComparedModels,
                                                                                                        "Elravo.ModelsEx.TraitValidators.Messages.TraitStringUniqueValidator.Caption",
                                                                                                        aIsFatal)
        {

        }
    }
}
