/*
 * Applies one per-entry enum check to a whole enum definition. The trait's Definition value is
 * read, a single TTraitEnumEntryValidator created in the constructor is run over its entries, and
 * one validation result is returned if any entry fails, or null when all pass. The two-argument
 * Validate overload always throws, so only the one-argument form is usable.
 */
using Elravo.ModelFramework;
using System;
using System.Linq;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public abstract class TraitEnumDefinitionPropertyValidator<TTraitEnumEntryValidator, TComparedPropertyType> : TraitValidatorBase<EnumTraitValueDefinition>
        where TTraitEnumEntryValidator : TraitEnumEntryValidatorBase<TComparedPropertyType>, new()
    {
        protected TraitEnumDefinitionPropertyValidator(string aMessageLId, bool aIsFatal)
            : base("Definition", aMessageLId, aIsFatal)
        {
            EnumEntryValidator = new TTraitEnumEntryValidator();
        }

        public TTraitEnumEntryValidator EnumEntryValidator { get; private set; }

        public override TraitValidationResult Validate(TraitOverride aTraitOverride)
        {
            var definitionValue = GetValueToValidate (aTraitOverride);

            // Any stops at the first failing entry, so a single result is produced however many
            // entries fail.
            if (definitionValue.Entries.Any(entry =>
            {
                var validator = EnumEntryValidator;
                return !validator.Validate(entry);
            }))
            {
                return new TraitValidationResult (
                    PropertyToValidate,
                    string.Empty,
                    MessageLId,
                    IsFatal,
                    ContextMessageLId,
                    ContextMessageElements (aTraitOverride),
                    this
                );
            }

            return null;
        }

        public override TraitValidationResult Validate (TraitOverride aTraitOverride, object aValueToValidate)
        {
            throw new NotImplementedException("Enum Definition should not be validated in conflict search");
        }
    }
}
