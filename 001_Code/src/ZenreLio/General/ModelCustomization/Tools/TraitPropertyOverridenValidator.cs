using System;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Validates a property's resolved value against OverridenPredicate. Only overrides at or above
    /// LayerLimit are checked.
    /// </summary>
    public class TraitPropertyOverridenValidator<TValueType> : TraitValidatorBase<TValueType>
    {
        #region Properties
        public TraitOverrideMetaData.MetaDataTypes MetaDataType { get; private set; }

        public TraitOverride.TraitLayers LayerLimit { get; private set; }

        public Predicate<TValueType> OverridenPredicate { get; private set; }
        #endregion

        #region Constructors
        public TraitPropertyOverridenValidator(string aPropertyToValidate, TraitOverrideMetaData.MetaDataTypes aMetaDataType, TraitOverride.TraitLayers aLayerLimit, Predicate<TValueType> aOverridenPredicate, string aMessageLId, bool aIsFatal) : base(aPropertyToValidate, aMessageLId, aIsFatal)
        {
            MetaDataType = aMetaDataType;

            LayerLimit = aLayerLimit;

            OverridenPredicate = aOverridenPredicate;
        }
        #endregion

        #region TraitValidatorBase<TValueType> Members
        public override TraitValidationResult Validate(TraitOverride aTraitOverride, object aValueToValidate)
        {
            // A null value or a null predicate passes. A non-null value that is not a TValueType
            // throws InvalidCastException at the cast instead of failing validation.
            if (aValueToValidate == null
                || OverridenPredicate == null
                || OverridenPredicate((TValueType)aValueToValidate))
            {
                return null;
            }

            return new TraitValidationResult(PropertyToValidate, string.Empty, MessageLId, IsFatal, ContextMessageLId, ContextMessageElements(aTraitOverride), this);
        }

        public override TraitValidationResult Validate(TraitOverride aTraitOverride)
        {
            // Overrides below LayerLimit always pass. This matches HasNecessaryInformation.
            if (TraitManager.Instance.GetTraitLayer(aTraitOverride) < LayerLimit)
            {
                return null;
            }

            TValueType aValueToValidate = default(TValueType);

            // If no resolved user metadata is found, the override fails. The other overload lets a
            // null value pass.
            if (TraitManager.Instance.TryToGetResolvedUserMetaData(aTraitOverride, PropertyToValidate, MetaDataType, ref aValueToValidate))
            {
                if (OverridenPredicate == null || OverridenPredicate(aValueToValidate))
                {
                    return null;
                }
            }

            return new TraitValidationResult(PropertyToValidate, string.Empty, MessageLId, IsFatal, ContextMessageLId, ContextMessageElements(aTraitOverride), this);
        }

        public override bool HasNecessaryInformation(TraitOverride aTraitOverride, bool aForceModelLevel = false)
        {
            //Ignore traits if they're not located at required layer
            return aForceModelLevel || TraitManager.Instance.GetTraitLayer(aTraitOverride) >= LayerLimit;
        }
        #endregion
    }
}
