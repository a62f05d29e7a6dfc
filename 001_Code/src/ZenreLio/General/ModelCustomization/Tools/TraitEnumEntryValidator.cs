/*
 * Per-entry checks for enum trait definitions, each built from a getter that selects one property
 * of an EnumTraitValueEntry, with a Validate that returns true when the entry passes. Uniqueness
 * checks compare the entry with the other entries of its parent definition, non-empty checks
 * reject null or empty strings, and the format check lets CustodianHelpers judge the technical
 * name.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;

using System;
using System.Linq;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public abstract class TraitEnumEntryValidatorBase<TComparedPropertyType>
    {
        protected TraitEnumEntryValidatorBase(Func<EnumTraitValueEntry, TComparedPropertyType> aComparedPropertyGetter)
        {
            ComparedPropertyGetter = aComparedPropertyGetter;
        }

        public Func<EnumTraitValueEntry, TComparedPropertyType> ComparedPropertyGetter { get; private set; }

        public abstract bool Validate(EnumTraitValueEntry aEntry);
    }

    public abstract class TraitEnumEntryUniqueValidator<TComparedPropertyType> : TraitEnumEntryValidatorBase<TComparedPropertyType>
    {
        protected TraitEnumEntryUniqueValidator(Func<EnumTraitValueEntry, TComparedPropertyType> aComparedPropertyGetter)
            : base(aComparedPropertyGetter)
        {
        }

        public override bool Validate(EnumTraitValueEntry aEntry)
        {
            var currProperty = ComparedPropertyGetter(aEntry);

            // Assumes the entry's Parent is the EnumTraitValueDefinition that holds it; the cast
            // throws if it is not.
            var parent = (EnumTraitValueDefinition) aEntry.Parent;

            // Skips the entry itself and compares with static Equals, so two null names count as
            // equal. For example, values 1, 2, 2 make both entries holding 2 fail while the 1
            // passes. Each call scans all entries.
            return parent.Entries.All(currEntry => currEntry == aEntry || !Equals(ComparedPropertyGetter(currEntry), currProperty));
        }
    }

    public class TraitEnumEntryUniqueDisplayNameValidator : TraitEnumEntryUniqueValidator<string>
    {
        public TraitEnumEntryUniqueDisplayNameValidator() : base(entry => entry.DisplayName)
        {
        }
    }

    public class TraitEnumEntryUniqueTechnicalNameValidator : TraitEnumEntryUniqueValidator<string>
    {
        public TraitEnumEntryUniqueTechnicalNameValidator()
            : base(entry => entry.TechnicalName)
        {
        }
    }

    public class TraitEnumEntryUniqueValueValidator : TraitEnumEntryUniqueValidator<int>
    {
        public TraitEnumEntryUniqueValueValidator()
            : base(entry => entry.Value)
        {
        }
    }

    public abstract class TraitEnumEntryStringNonEmptyValidator : TraitEnumEntryValidatorBase<string>
    {
        protected TraitEnumEntryStringNonEmptyValidator (Func<EnumTraitValueEntry, string> aComparedPropertyGetter)
            : base(aComparedPropertyGetter)
        {
        }

        public override bool Validate (EnumTraitValueEntry aEntry)
        {
            return !string.IsNullOrEmpty(ComparedPropertyGetter(aEntry));
        }
    }

    public class TraitEnumEntryDisplayNameNonEmptyValidator : TraitEnumEntryStringNonEmptyValidator
    {
        public TraitEnumEntryDisplayNameNonEmptyValidator()
            : base(entry => entry.DisplayName)
        {
        }
    }

    public class TraitEnumEntryTechnicalNameNonEmptyValidator : TraitEnumEntryStringNonEmptyValidator
    {
        public TraitEnumEntryTechnicalNameNonEmptyValidator()
            : base(entry => entry.TechnicalName)
        {
        }
    }

    public class TraitEnumEntryTechnicalNameFormatValidator : TraitEnumEntryValidatorBase<string>
    {
        public TraitEnumEntryTechnicalNameFormatValidator()
            : base(entry => entry.TechnicalName)
        {
        }

        public override bool Validate(EnumTraitValueEntry aEntry)
        {
            // Walks three Parent levels up to reach the owning TraitOverride, which the identifier
            // check receives as context.
            var trait = (TraitOverride) aEntry.Parent.Parent.Parent;

            // Only a format failure makes the entry fail. Reserved and empty names are caught and
            // let through, and empty ones are covered by the non-empty entry validators.
            try
            {
                var technicalNameToCheck = ComparedPropertyGetter(aEntry);
                CustodianHelpers.EnsureValidTechnicalIdentifier(technicalNameToCheck, false, trait);
            }
            catch (CustodianHelpers.NoValidTechnicalIdentifierException)
            {
                return false;
            }
            catch (CustodianHelpers.ReservedTechnicalIdentifierException)
            {
            }
            catch (CustodianHelpers.TechnicalNameEmptyException)
            {
            }
            

            return true;
        }
    }
}
