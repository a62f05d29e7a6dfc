using Elravo.ModelFramework.Custodian;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Reports only reserved identifiers. Format errors and empty names are ignored here, and other
    /// exception types propagate to the caller.
    /// </summary>
    public abstract class TraitTechnicalIdentifierReservedValidator : TraitValidatorBase<string>
    {
        #region Constructors
        protected TraitTechnicalIdentifierReservedValidator(string aPropertyToValidate, bool aIsFatal) : base(aPropertyToValidate,
                                                                                                            "Elravo.ModelsEx.TraitValidators.Messages.TraitTechnicalIdentifierReservedValidator.Caption",
                                                                                                            aIsFatal)
        {
            
        }
        #endregion

        #region TraitValidatorBase<TValueType> Members
        public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
        {
            if (aValueToValidate == null)
            {
                return null;
            }

            try
            {
                // Any non-null value is checked through its ToString result.
                string techName = aValueToValidate.ToString();
                CustodianHelpers.EnsureValidTechnicalIdentifier(techName, false, aTraitOverride);
            }
            catch (CustodianHelpers.NoValidTechnicalIdentifierException)
            {
                //Ignore
            }
            catch (CustodianHelpers.ReservedTechnicalIdentifierException)
            {
                return new TraitValidationResult(PropertyToValidate, string.Empty, MessageLId, IsFatal, ContextMessageLId, ContextMessageElements(aTraitOverride), this);
            }
            catch (CustodianHelpers.TechnicalNameEmptyException)
            {
                //Ignore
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
