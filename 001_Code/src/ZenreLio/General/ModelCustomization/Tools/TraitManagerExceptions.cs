/*
 * Exception types and violation records used for trait handling. The exceptions build their
 * messages from the trait or model involved, and the metadata exception keeps the property,
 * metadata type and layer limit for callers that catch it. The violation records hold only the id
 * of the offending dependency or enum entry together with a set of flags.
 */
using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public class TraitPropertyMissingException : Exception
    {
        public TraitPropertyMissingException( TraitBase aTraitObject, string aPropertyName, TraitPropertyMissingException aInnerException )
            : base( string.Format( "Trait {0} of trait value type {1} does not have property {2}!", aTraitObject.DisplayName, GetTraitValueTypeName( aTraitObject ), aPropertyName ), aInnerException )
        {}

        /// <summary>
        /// Follows BaseTrait.Model from override to override until it reaches a trait that is not
        /// an override, then reports that trait's TypeInfo. If the chain ends in null, a
        /// placeholder text is reported instead.
        /// </summary>
        private static string GetTraitValueTypeName(TraitBase aTraitObject)
        {
            TraitBase lBaseTrait = aTraitObject;
            while (lBaseTrait != null && lBaseTrait is TraitOverride)
            {
                TraitOverride lTrait = ((TraitOverride)lBaseTrait);
                lBaseTrait = lTrait.BaseTrait.Model;
            }
            return lBaseTrait == null ? "<unresolved trait value>" : lBaseTrait.TypeInfo.ToString();
        }
    }

    public class TraitMetaDataMissingException : Exception
    {
        public TraitMetaDataMissingException(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType, TraitOverride.TraitLayers aLayerLimit)
            : base(string.Format("Trait object {0} has no set meta data of type {1} for property {2} above trait layer {3}!", aTraitObject.DisplayName, aMetaDataType, aPropertyName, aLayerLimit))
        {
            TraitObject = aTraitObject;
            PropertyName = aPropertyName;
            MetaDataType = aMetaDataType;
            LayerLimit = aLayerLimit;
        }

        /// <summary>
        /// Used when a customizable model has no value override for a feature trait. PropertyName
        /// is fixed to "Value" and the metadata type to Value, so handlers can treat the case like
        /// a missing Value entry.
        /// </summary>
        public TraitMetaDataMissingException(IModelWithFeatureStorage aModel, TraitOverride aFeatureTrait, TraitOverride.TraitLayers aLayerLimit)
            : base(string.Format("Customizable model {0} has no value override for feature trait {1} above trait layer {2}!", aModel.DisplayName, aFeatureTrait.DisplayName, aLayerLimit))
        {
            TraitObject = aFeatureTrait;
            PropertyName = "Value";
            MetaDataType = TraitOverrideMetaData.MetaDataTypes.Value;
            LayerLimit = aLayerLimit;
        }

        public TraitBase TraitObject { get; private set; }
        public string PropertyName { get; private set; }
        public TraitOverrideMetaData.MetaDataTypes MetaDataType { get; private set; }
        public TraitOverride.TraitLayers LayerLimit { get; private set; }
    }

    /// <summary>
    /// Carries the localized message, the message id and the format parameters of the validation
    /// result into the objection exception, and keeps the result itself for callers.
    /// </summary>
    public class TraitValidationException : CustodianObjectionException
    {
        public TraitValidationException(TraitValidationResult aValidationResult)
            : base(aValidationResult.LocalizedMessage)
        {
            this.MessageLid = aValidationResult.ContextMessageLId;
            this.MessageFormatParams = aValidationResult.LocalizedMessageElements;
            ValidationResult = aValidationResult;
        }

        public TraitValidationResult ValidationResult { get; private set; }
    }

    public class ModelDependencyConstraintViolationInfo
    {
        /// <summary>
        /// Flag values combine; a dependency that violates both the model type and the template
        /// constraint has the value 0x5.
        /// </summary>
        [Flags]
        public enum ViolationTypes
        {
            None = 0x0,
            ModelType = 0x1,
            AssetMimeType = 0x2,
            ModelTemplate = 0x4,
        }

        /// <summary>
        /// Only the dependency id is kept, so the record holds no reference to the dependency
        /// object.
        /// </summary>
        public ModelDependencyConstraintViolationInfo(ModelDependency aModelDependency, ViolationTypes aViolations)
        {
            ModelDependencyId = aModelDependency.Id;
            Violations = aViolations;
        }

        public ulong ModelDependencyId { get; private set; }
        public ViolationTypes Violations { get; private set; }
    }

    public class EnumEntryViolationInfo
    {
        /// <summary>
        /// Flag values combine; an empty technical name that also fails the format check has the
        /// value 0x14.
        /// </summary>
        [Flags]
        public enum ViolationTypes
        {
            None = 0x0,
            DisplayNameEmpty = 0x1,
            DisplayNameNotUnique = 0x2,
            TechnicalNameEmpty = 0x4,
            TechnicalNameNotUnique = 0x8,
            TechnicalNameFormat = 0x10,
            ValueNotUnique = 0x20
        }

        /// <summary>
        /// As with dependencies, only the entry id is kept.
        /// </summary>
        public EnumEntryViolationInfo(EnumTraitValueEntry aEntry, ViolationTypes aViolations)
        {
            EntryId = aEntry.Id;
            Violations = aViolations;
        }

        public ulong EntryId { get; private set; }
        public ViolationTypes Violations { get; private set; }
    }
}
