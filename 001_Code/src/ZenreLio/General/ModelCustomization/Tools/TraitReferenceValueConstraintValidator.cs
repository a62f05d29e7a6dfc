/*
 * Checks the models referenced by a trait value against one kind of constraint attribute. A getter
 * turns the typed value into its model dependencies, and each dependency is passed with the shared
 * attribute to ModelDependencyCustodian. The display names of the models that do not fit are
 * joined into the single context-message element, and a result is returned only when at least one
 * model fails.
 */
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;

using System;
using System.Collections.Generic;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public abstract class TraitReferenceValueConstraintValidator<TConstraintAttributeType, TValueType> : TraitValidatorBase<TValueType>
        where TConstraintAttributeType : ModelDependencyConstraintAttributeBase, new()
    {
        /// <summary>
        /// A static constructor runs once per closed generic type, so all validators with the same
        /// type arguments share one attribute instance.
        /// </summary>
        static TraitReferenceValueConstraintValidator()
        {
            ConstraintAttribute = new TConstraintAttributeType();
        }

        protected TraitReferenceValueConstraintValidator(
            string aMessageLId,
            Func<TValueType, IEnumerable<ModelDependency>> aModelDependenciesGetter,
            bool aIsFatal)
            : base("Value", aMessageLId, aIsFatal)
        {
            ModelDependenciesGetter = aModelDependenciesGetter;

            // The message id also serves as the context message id.
            ContextMessageLId = aMessageLId;
        }

        public Func<TValueType, IEnumerable<ModelDependency>> ModelDependenciesGetter { get; private set; }

        public static TConstraintAttributeType ConstraintAttribute { get; private set; }

        public override TraitValidationResult Validate (TraitOverride aTraitOverride, object aValueToValidate)
        {
            if (aValueToValidate == null)
            {
                return null;
            }

            var modelDependencies = ModelDependenciesGetter((TValueType) aValueToValidate);

            List<string> invalidElements = new List<string>();

            foreach (var dependency in modelDependencies)
            {
                // The dependency's Parent is cast to BusinessModel. The check receives the
                // property name, the dependency, its current model and a one-element constraint
                // array.
                if (!ModelDependencyCustodian.DoesModelFitAttributeConstraints((BusinessModel)dependency.Parent, dependency.ParentPropertyName, dependency, dependency.CurrentModel.Model, new ModelDependencyConstraintAttributeBase[] { ConstraintAttribute }))
                {
                    invalidElements.Add(dependency.CurrentModel.Model.DisplayName);
                }
            }

            if (invalidElements.Count == 0)
            {
                return null;
            }

            string formattedText = string.Empty;

            foreach (var invalidElement in invalidElements)
            {
                // Each name is preceded by a line break; for example, failing models A and B give
                // NewLine, A, NewLine, B, so the text starts with a line break.
                formattedText += Environment.NewLine + invalidElement;
            }
            
            return new TraitValidationResult (
                PropertyToValidate,
                string.Empty,
                MessageLId,
                IsFatal,
                ContextMessageLId,
                new [] { formattedText },
                this
            );
        }

        /// <summary>
        /// Reads the trait's Value and forwards it to the two-argument overload, where a null value
        /// returns no result.
        /// </summary>
        public override TraitValidationResult Validate (TraitOverride aTraitOverride)
        {
            var valueToValidate = GetValueToValidate(aTraitOverride);

            return Validate(aTraitOverride, valueToValidate);
        }
    }
}
