using System.Collections.Generic;
using Elravo.ModelFramework;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Common base for all trait validators. Each validator checks one property of a TraitOverride
    /// and returns null when valid, or a TraitValidationResult when not.
    /// </summary>
    public abstract class TraitValidatorBase<TValueType> : ITraitValidator
    {
        #region Properties
        public string PropertyToValidate { get; private set; }

        public string MessageLId { get; private set; }

        public bool IsFatal { get; private set; }

        /// <summary>
        /// Has a protected setter so that subclasses can set it after construction. It is never set
        /// here and stays null unless a subclass sets it.
        /// </summary>
        public string ContextMessageLId { get; protected set; }
        #endregion

        #region Constructors
        protected TraitValidatorBase(string aPropertyToValidate, string aMessageLId, bool aIsFatal)
        {
            PropertyToValidate = aPropertyToValidate;

            MessageLId = aMessageLId;

            IsFatal = aIsFatal;
        }
        #endregion

        #region Methods
        protected TValueType GetValueToValidate(TraitOverride aTraitOverride)
        {
            return TraitManager.Instance.GetResolvedUserMetaData<TValueType>(aTraitOverride, PropertyToValidate, TraitOverrideMetaData.MetaDataTypes.Value);
        }

        /// <summary>
        /// True only when the user has overridden the property's value on this override.
        /// </summary>
        protected bool HasNecessaryInformation(TraitOverride aTraitOverride, string aPropertyName)
        {
            return TraitManager.Instance.IsOverridenByUser(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value);
        }

        public virtual bool HasNecessaryInformation(TraitOverride aTraitOverride, bool aForceModelLevel = false)
        {
            // At model level, only a validated property named "Value" counts as present without a
            // user override. Every other property still needs one.
            return (aForceModelLevel && PropertyToValidate == "Value")
                    || HasNecessaryInformation(aTraitOverride, PropertyToValidate);
        }

        public abstract TraitValidationResult Validate(TraitOverride aTraitOverride);

        public abstract TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate);

        /// <summary>
        /// Returns null by default, so results hold only the two property names as message
        /// elements.
        /// </summary>
        public virtual string[] ContextMessageElements(TraitOverride aTraitOverride)
        {
            return null;
        }

        public virtual List<string> DependentProperties
        {
            get
            {
                // A new empty list is returned on every call, so changes made by a caller are not
                // kept.
                return new List<string>();
            }
        }
        #endregion
    }
}
