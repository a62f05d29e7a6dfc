using System;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Compares a value against a limit held in another property. Both sides are first mapped to
    /// TCompareType, and subclasses read the sign of CompareTo.
    /// </summary>
    public abstract class TraitLimitValidator<TValueType, TLimitType, TCompareType> : TraitValidatorBase<TValueType> where TCompareType : IComparable<TCompareType>
    {
        #region Properties
        public string LimitProperty { get; private set; }

        public Func<TValueType, TCompareType> CompareValueGetter { get; private set; }

        public Func<TLimitType, TCompareType> CompareLimitGetter { get; private set; }
        #endregion

        #region Constructors
        protected TraitLimitValidator(string aPropertyToValidate, string aLimitProperty, Func<TValueType, TCompareType> aCompareValueGetter, Func<TLimitType, TCompareType> aCompareLimitGetter, string aMessageLId, bool aIsFatal) : base(aPropertyToValidate, aMessageLId, aIsFatal)
        {
            LimitProperty = aLimitProperty;

            CompareValueGetter = aCompareValueGetter;

            CompareLimitGetter = aCompareLimitGetter;
        }
        #endregion

        #region Methods
        protected TLimitType GetLimitValue(TraitOverride aTraitOverride)
        {
            return TraitManager.Instance.GetResolvedUserMetaData<TLimitType>(aTraitOverride, LimitProperty, TraitOverrideMetaData.MetaDataTypes.Value);
        }

        /// <summary>
        /// For example, a value of 12 and a limit of 10 give 12.CompareTo(10) = 1. Equal values
        /// give 0.
        /// </summary>
        protected int CompareTo(TraitOverride aTraitOverride, TValueType aValueToValidate)
        {
            TCompareType comparableValue = CompareValueGetter(aValueToValidate);
            // The limit is resolved again on every call, so a change to LimitProperty takes effect
            // without rebuilding the validator.
            TCompareType comparableLimit = CompareLimitGetter(GetLimitValue(aTraitOverride));

            return comparableValue.CompareTo(comparableLimit);
        }
        #endregion

        #region TraitValidatorBase<TValueType> Members
        public override bool HasNecessaryInformation(TraitOverride aTraitOverride, bool aForceModelLevel = false)
        {
            // The limit property must also be overridden by the user; without it there is nothing
            // to compare against.
            return base.HasNecessaryInformation(aTraitOverride, aForceModelLevel) && HasNecessaryInformation(aTraitOverride, LimitProperty);
        }
        #endregion
    }
}
