/*
 * Concrete trait validators, each fixing a generic base validator to one trait property, an
 * optional limit or related property, a fatal flag and localization ids, so callers only need the
 * parameterless constructors. The name validators check LocalizedName or TechnicalName and pass
 * true as the fatal flag, as the enum-definition and precision-bound validators do. Every
 * validator whose checked property is Value passes false. The uniqueness validators give their
 * base a lambda that asks TraitManager.Instance for a trait's siblings. The ContextMessageElements
 * overrides resolve a limit or name through TraitManager.Instance and return it as the single
 * string inserted into the context message.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Localization;

using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreLio.General.ModelCustomization.Tools
{
	// Type-specific validators in use
	#region Type-Specific Validators


    public class TraitValueLocalizedNameNonEmptyValidator : TraitLocalizedStringNonEmptyValidator
    {
        /// <summary>
        /// Fatal check that the trait's LocalizedName is set; the emptiness test itself lives in
        /// TraitLocalizedStringNonEmptyValidator.
        /// </summary>
        public TraitValueLocalizedNameNonEmptyValidator()
            : base("LocalizedName", true)
        {
            // The assignment runs after the base constructor, so it replaces any context message
            // id the base may have set; the same holds for every constructor in this file that
            // assigns ContextMessageLId.
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueLocalizedNameNonEmptyValidator.ContextMessage.Caption";
        }
    }

    /// <summary>
    /// Fatal check that no sibling of the trait carries the same LocalizedName.
    /// </summary>
    public class TraitValueLocalizedNameUniqueValidator : TraitLocalizedStringUniqueValidator
    {
        /// <summary>
        /// The sibling lambda is only a delegate, so TraitManager.Instance is looked up each time
        /// the base invokes it for a trait, not when the validator is constructed.
        /// </summary>
        public TraitValueLocalizedNameUniqueValidator() :
            base("LocalizedName", trait => TraitManager.Instance.GetSiblingsCollection(trait), true)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueLocalizedNameUniqueValidator.ContextMessage.Caption";
        }
    }

    /// <summary>
    /// Fatal check that TechnicalName is set; unlike the LocalizedName check it derives from the
    /// plain string base rather than the localized one.
    /// </summary>
    public class TraitValueTechnicalNameNonEmptyValidator : TraitStringNonEmptyValidator
    {
        public TraitValueTechnicalNameNonEmptyValidator()
            : base("TechnicalName", true)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueTechnicalNameNonEmptyValidator.ContextMessage.Caption";
        }
    }

    /// <summary>
    /// Fatal check that no sibling trait shares the TechnicalName, using the same sibling lookup as
    /// the LocalizedName uniqueness check.
    /// </summary>
    public class TraitValueTechnicalNameUniqueValidator : TraitStringUniqueValidator
    {
        public TraitValueTechnicalNameUniqueValidator()
            : base("TechnicalName", trait => TraitManager.Instance.GetSiblingsCollection(trait), true)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueTechnicalNameUniqueValidator.ContextMessage.Caption";
        }
    }

    /// <summary>
    /// Fatal check that TechnicalName has the form of a technical identifier, delegated to
    /// TraitTechnicalIdentifierFormatValidator.
    /// </summary>
    public class TraitValueTechnicalNameFormatValidator : TraitTechnicalIdentifierFormatValidator
    {
        public TraitValueTechnicalNameFormatValidator()
            : base("TechnicalName", true)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueTechnicalNameFormatValidator.ContextMessage.Caption";
        }
    }

    /// <summary>
    /// Fatal check that TechnicalName is not a reserved identifier; its context message names the
    /// offending identifier.
    /// </summary>
    public class TraitValueTechnicalNameReservedValidator : TraitTechnicalIdentifierReservedValidator
    {
        public TraitValueTechnicalNameReservedValidator()
            : base("TechnicalName", true)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitValueTechnicalNameReservedValidator.ContextMessage.Caption";
        }

        /// <summary>
        /// Supplies the resolved TechnicalName itself as the only message element, so the text can
        /// quote the name that was rejected.
        /// </summary>
        public override string[] ContextMessageElements(TraitOverride aTraitOverride)
        {
            // MetaDataTypes.Value selects the value of the TechnicalName metadata; the returned
            // array always holds exactly one element.
            return new[] {TraitManager.Instance.GetResolvedUserMetaData<string>(aTraitOverride, "TechnicalName", TraitOverrideMetaData.MetaDataTypes.Value)};
        }
    }

    /// <summary>
    /// Reports a missing Value when the trait is flagged mandatory; it passes null as the
    /// overridden predicate, while the typed variants below pass a TraitManager check for their
    /// value type.
    /// </summary>
    public class TraitMandatoryValueValidator : TraitMandatoryPropertyValidator<object>
    {
        public TraitMandatoryValueValidator() : base("Value", null, false)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitMandatoryValueValidator.ContextMessage.Caption";
        }
    }

    /// <summary>
    /// Mandatory check for multi-language text values; TraitManager.IsTextTraitValueOverriden
    /// decides whether a text counts as overridden.
    /// </summary>
    public class TraitMandatoryLocalizedTextValueValidator : TraitMandatoryPropertyValidator<ElravoMultiLanguageText>
    {
        public TraitMandatoryLocalizedTextValueValidator()
            : base(
                "Value", 
                multiLangText => TraitManager.Instance.IsTextTraitValueOverriden(multiLangText), 
                false)
        {
            // Reuses the context message id of TraitMandatoryValueValidator; all four mandatory
            // validators in this file show the same context text.
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitMandatoryValueValidator.ContextMessage.Caption";
        }
    }

    /// <summary>
    /// Mandatory check for a reference slot, whose value is a single ModelDependency tested with
    /// IsReferenceSlotTraitValueOverriden.
    /// </summary>
    public class TraitMandatoryReferenceSlotValueValidator : TraitMandatoryPropertyValidator<ModelDependency>
    {
        public TraitMandatoryReferenceSlotValueValidator()
            : base(
                "Value", 
                modelDep => TraitManager.Instance.IsReferenceSlotTraitValueOverriden(modelDep),
                false)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitMandatoryValueValidator.ContextMessage.Caption";
        }
    }
    /// <summary>
    /// Mandatory check for a reference strip, whose value is a dependency collection tested with
    /// IsReferenceStripTraitValueOverriden.
    /// </summary>
    public class TraitMandatoryReferenceStripValueValidator : TraitMandatoryPropertyValidator<ReferenceStripTraitValueModelDependencyCollection>
    {
        public TraitMandatoryReferenceStripValueValidator()
            : base(
                "Value",
                collection => TraitManager.Instance.IsReferenceStripTraitValueOverriden(collection),
                false)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitMandatoryValueValidator.ContextMessage.Caption";
        }
    }

    /// <summary>
    /// Checks that Value has no more decimal places than the Precision metadata allows. For
    /// example, 1.25 with Precision 1 shifts to 12.5 and leaves a remainder of 0.5, which exceeds
    /// the tolerance and fails, while 1.2 shifts to 12 and passes.
    /// </summary>
    public class TraitNumberValuePrecisionValidator : TraitNumberPrecisionValidator
    {
        public TraitNumberValuePrecisionValidator() : base("Value", "Precision", false)
        {
            // The precision validator's own caption id is set in its base; this assigns only the
            // context text.
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitNumberValuePrecisionValidator.ContextMessage.Caption";
        }

        /// <summary>
        /// The elements that should be inserted into the trait context message.
        /// </summary>
        /// <param name="aTraitOverride">The precision value is the only one needed</param>
        /// <returns>The precision value.</returns>
        public override string[] ContextMessageElements(TraitOverride aTraitOverride)
        {
            // The resolved integer precision is formatted with the current culture, e.g. a
            // Precision of 2 yields the single element "2".
            return new[] { string.Format("{0}", TraitManager.Instance.GetResolvedUserMetaData<int>(aTraitOverride, PrecisionProperty, TraitOverrideMetaData.MetaDataTypes.Value))};
        }
    }

    /// <summary>
    /// Fatal check of Precision against the MaxPrecision limit. Its DependentProperties appends
    /// Value to the base list, so editing Value re-runs this check as well.
    /// </summary>
    public class TraitNumberMaximumPrecisionValidator : TraitMaximumValueValidator<int>
    {
        public TraitNumberMaximumPrecisionValidator()
            : base(
                "Precision", 
                "MaxPrecision", true)
        {
        }

        /// <summary>
        /// Gets a list with properties that the outcome of this validator depends on. Properties that
        /// are not in the list will not trigger a re-validation if they are changed.
        /// </summary>
        public override List<string> DependentProperties { get { return base.DependentProperties.Concat(new[]{"Value"}).ToList(); } }

    }

    /// <summary>
    /// Fatal check of Precision against the MinPrecision limit. As with the maximum variant, Value
    /// is appended to DependentProperties so that editing it triggers re-validation.
    /// </summary>
    public class TraitNumberMinimumPrecisionValidator : TraitMinimumValueValidator<int>
    {
        public TraitNumberMinimumPrecisionValidator()
            : base(
                "Precision", 
                "MinPrecision", true)
        {
        }

        /// <summary>
        /// Gets a list with properties that the outcome of this validator depends on. Properties that
        /// are not in the list will not trigger a re-validation if they are changed.
        /// </summary>
        public override List<string> DependentProperties { get { return base.DependentProperties.Concat(new[]{"Value"}).ToList(); } }
    }

    /// <summary>
    /// Non-fatal check of the numeric Value against the MaxValue limit property.
    /// </summary>
    public class TraitNumberMaximumValueValidator : TraitMaximumValueValidator<double>
    {
        public TraitNumberMaximumValueValidator()
            : base(
                "Value", 
                "MaxValue", false)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitNumberMaximumValueValidator.ContextMessage.Caption";
        }

        /// <summary>
        /// The elements that should be inserted into the trait context message.
        /// </summary>
        /// <param name="aTraitOverride">The max value is the only one needed</param>
        /// <returns>The max value.</returns>
        public override string[] ContextMessageElements(TraitOverride aTraitOverride)
        {
            // LimitProperty holds the limit name given to the base constructor, here MaxValue. The
            // resolved double is formatted with the current culture, so 100.5 may appear as
            // "100.5" or "100,5".
            return new [] { string.Format("{0}", TraitManager.Instance.GetResolvedUserMetaData<double>(aTraitOverride, LimitProperty, TraitOverrideMetaData.MetaDataTypes.Value)) };
        }
    }

    /// <summary>
    /// Non-fatal check of the numeric Value against the MinValue limit property.
    /// </summary>
    public class TraitNumberMinimumValueValidator : TraitMinimumValueValidator<double>
    {
        public TraitNumberMinimumValueValidator()
            : base(
                "Value", 
                "MinValue", false)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitNumberMinimumValueValidator.ContextMessage.Caption";
        }

        /// <summary>
        /// The elements that should be inserted into the trait context message.
        /// </summary>
        /// <param name="aTraitOverride">The min value is the only one needed</param>
        /// <returns>The min value.</returns>
        public override string[] ContextMessageElements(TraitOverride aTraitOverride)
        {
            // Same formatting as the maximum variant; here LimitProperty is MinValue.
            return new[] { string.Format("{0}", TraitManager.Instance.GetResolvedUserMetaData<double>(aTraitOverride, LimitProperty, TraitOverrideMetaData.MetaDataTypes.Value)) };
        }
    }

    /// <summary>
    /// Compares the two limits with each other instead of a value: MaxValue is passed as the
    /// checked property and MinValue as the limit, so the minimum-value base treats MaxValue as the
    /// value. DependentProperties also lists Value, so editing it re-runs this check.
    /// </summary>
    public class TraitNumberMaximumVersusMinimumValidator : TraitMinimumValueValidator<double>
    {
        public TraitNumberMaximumVersusMinimumValidator()
            : base(
                "MaxValue", 
                "MinValue", false)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitNumberMaximumVersusMinimumValidator.ContextMessage.Caption";
        }

        /// <summary>
        /// Gets a list with properties that the outcome of this validator depends on. Properties that
        /// are not in the list will not trigger a re-validation if they are changed.
        /// </summary>
        public override List<string> DependentProperties { get { return base.DependentProperties.Concat(new[]{"Value"}).ToList(); } }
    }

    /// <summary>
    /// Non-fatal check that the localized text in Value contains none of the characters listed in
    /// the DisallowedChars metadata.
    /// </summary>
    public class TraitTextValueValidCharsValidator : TraitLocalizedStringValidCharsValidator
    {
        public TraitTextValueValidCharsValidator() : base("Value", "DisallowedChars", false)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitTextValueValidCharsValidator.ContextMessage.Caption";
        }

        /// <summary>
        /// The elements that should be inserted into the trait context message.
        /// </summary>
        /// <param name="aTraitOverride">The disallowed chars property is the only one needed</param>
        /// <returns>The disallowed chars.</returns>
        public override string[] ContextMessageElements(TraitOverride aTraitOverride)
        {
            // The resolved character list is joined into a single string, e.g. the list '<', '>'
            // becomes "<>", which is the only message element.
            return new[] { new string(TraitManager.Instance.GetResolvedUserMetaData<List<char>>(aTraitOverride, DisallowedCharsProperty, TraitOverrideMetaData.MetaDataTypes.Value).ToArray()) };
        }
    }

    /// <summary>
    /// Non-fatal check that the localized text in Value stays within the MaxLength metadata.
    /// </summary>
    public class TraitTextValueMaximumLengthValidator : TraitLocalizedTextLengthValidator
    {
        public TraitTextValueMaximumLengthValidator() : base("Value", "MaxLength", false)
        {
            ContextMessageLId = "Elravo.ModelsEx.TraitValidators.Messages.TraitTextValueMaximumLengthValidator.ContextMessage.Caption";
        }

        /// <summary>
        /// The elements that should be inserted into the trait context message.
        /// </summary>
        /// <param name="aTraitOverride">The max length is the only one needed</param>
        /// <returns>The max length.</returns>
        public override string[] ContextMessageElements(TraitOverride aTraitOverride)
        {
            // LimitProperty is MaxLength here; the resolved int is formatted with the current
            // culture as the single element.
            return new[] { string.Format("{0}", TraitManager.Instance.GetResolvedUserMetaData<int>(aTraitOverride, LimitProperty, TraitOverrideMetaData.MetaDataTypes.Value)) };
        }
    }

    /// <summary>
    /// Fatal check that runs TraitEnumEntryUniqueDisplayNameValidator over every entry of the enum
    /// definition and fails if any DisplayName occurs twice.
    /// </summary>
    public class TraitEnumValueDefinitionUniqueDisplayNamesValidator : TraitEnumDefinitionPropertyValidator<TraitEnumEntryUniqueDisplayNameValidator, string>
    {
        public TraitEnumValueDefinitionUniqueDisplayNamesValidator()
            : base("Elravo.ModelsEx.TraitValidators.Messages.TraitEnumValueDefinitionUniqueDisplayNamesValidator.Caption", true)
        {
        }
    }

    /// <summary>
    /// Fatal check that every enum entry has a DisplayName that is neither null nor empty.
    /// </summary>
    public class TraitEnumValueDefinitionNonEmptyDisplayNamesValidator : TraitEnumDefinitionPropertyValidator<TraitEnumEntryDisplayNameNonEmptyValidator, string>
    {
        public TraitEnumValueDefinitionNonEmptyDisplayNamesValidator()
            : base("Elravo.ModelsEx.TraitValidators.Messages.TraitEnumValueDefinitionNonEmptyDisplayNamesValidator.Caption", true)
        {
        }
    }

    /// <summary>
    /// Fatal check that no two enum entries share a TechnicalName.
    /// </summary>
    public class TraitEnumValueDefinitionUniqueTechnicalNamesValidator : TraitEnumDefinitionPropertyValidator<TraitEnumEntryUniqueTechnicalNameValidator, string>
    {
        public TraitEnumValueDefinitionUniqueTechnicalNamesValidator()
            : base("Elravo.ModelsEx.TraitValidators.Messages.TraitEnumValueDefinitionUniqueTechnicalNamesValidator.Caption", true)
        {
        }
    }

    /// <summary>
    /// Fatal check that every enum entry has a TechnicalName that is neither null nor empty.
    /// </summary>
    public class TraitEnumValueDefinitionNonEmptyTechnicalNamesValidator : TraitEnumDefinitionPropertyValidator<TraitEnumEntryTechnicalNameNonEmptyValidator, string>
    {
        public TraitEnumValueDefinitionNonEmptyTechnicalNamesValidator()
            : base("Elravo.ModelsEx.TraitValidators.Messages.TraitEnumValueDefinitionNonEmptyTechnicalNamesValidator.Caption", true)
        {
        }
    }

    /// <summary>
    /// Fatal check of each entry's TechnicalName format; reserved or empty names pass this
    /// particular entry check.
    /// </summary>
    public class TraitEnumValueDefinitionTechnicalNamesFormatValidator : TraitEnumDefinitionPropertyValidator<TraitEnumEntryTechnicalNameFormatValidator, string>
    {
        public TraitEnumValueDefinitionTechnicalNamesFormatValidator()
            : base("Elravo.ModelsEx.TraitValidators.Messages.TraitEnumValueDefinitionTechnicalNamesFormatValidator.Caption", true)
        {
        }
    }

    /// <summary>
    /// Fatal check that no two enum entries share the same integer Value; it is the only
    /// enum-definition check here that compares ints.
    /// </summary>
    public class TraitEnumValueDefinitionUniqueValuesValidator : TraitEnumDefinitionPropertyValidator<TraitEnumEntryUniqueValueValidator, int>
    {
        public TraitEnumValueDefinitionUniqueValuesValidator()
            : base("Elravo.ModelsEx.TraitValidators.Messages.TraitEnumValueDefinitionUniqueValuesValidator.Caption", true)
        {
        }
    }

    /// <summary>
    /// Checks a reference slot's single dependency against the model type constraint; the lambda
    /// wraps the value in a one-element array because the base iterates a sequence.
    /// </summary>
    public class TraitReferenceSlotValueTypeConstraintValidator : TraitReferenceValueConstraintValidator<TraitModelDependencyTypeConstraintAttribute, ModelDependency>
    {
        public TraitReferenceSlotValueTypeConstraintValidator() 
            : base(
                "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceSlotValueTypeConstraintValidator.Caption",
                 aValue => new [] { aValue }, 
                 false)
        {
        }
    }

    /// <summary>
    /// Checks a reference slot's dependency against the asset MIME type constraint, with the same
    /// one-element wrapping.
    /// </summary>
    public class TraitReferenceSlotValueAssetMimeTypeConstraintValidator : TraitReferenceValueConstraintValidator<TraitModelDependencyAssetMimeTypeConstraintAttribute, ModelDependency>
    {
        public TraitReferenceSlotValueAssetMimeTypeConstraintValidator()
            : base(
                "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceSlotValueAssetMimeTypeConstraintValidator.Caption",
                 aValue => new[] { aValue },
                 false)
        {
        }
    }

    /// <summary>
    /// Checks a reference slot's dependency against the model template constraint, with the same
    /// one-element wrapping.
    /// </summary>
    public class TraitReferenceSlotValueModelTemplateConstraintValidator : TraitReferenceValueConstraintValidator<TraitModelDependencyModelTemplateConstraintAttribute, ModelDependency>
    {
        public TraitReferenceSlotValueModelTemplateConstraintValidator()
            : base(
                "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceSlotValueModelTemplateConstraintValidator.Caption",
                 aValue => new[] { aValue },
                 false)
        {
        }
    }


    /// <summary>
    /// Checks every dependency in a reference strip against the model type constraint;
    /// ModelDependencies supplies the sequence, so each failing model is listed.
    /// </summary>
    public class TraitReferenceStripValueTypeConstraintValidator : TraitReferenceValueConstraintValidator<TraitModelDependencyTypeConstraintAttribute, ReferenceStripTraitValueModelDependencyCollection>
    {
        public TraitReferenceStripValueTypeConstraintValidator()
            : base(
                "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceStripValueTypeConstraintValidator.Caption",
                 aValue => aValue.ModelDependencies, 
                 false)
        {
        }
    }

    /// <summary>
    /// Checks every dependency in a reference strip against the asset MIME type constraint, listing
    /// each model that does not fit.
    /// </summary>
    public class TraitReferenceStripValueAssetMimeTypeConstraintValidator : TraitReferenceValueConstraintValidator<TraitModelDependencyAssetMimeTypeConstraintAttribute, ReferenceStripTraitValueModelDependencyCollection>
    {
        public TraitReferenceStripValueAssetMimeTypeConstraintValidator()
            : base(
                "Elravo.ModelsEx.TraitValidators.Messages.TraitReferenceStripValueAssetMimeTypeConstraintValidator.Caption",
                 aValue => aValue.ModelDependencies,
                 false)
        {
        }
    }

    #endregion
}
