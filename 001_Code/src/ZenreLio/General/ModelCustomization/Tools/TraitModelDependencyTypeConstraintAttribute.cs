/*
 * Restricts a model dependency to the model types listed in the trait override's AllowedModelTypes
 * metadata. The local helper finds that list, and the framework helper of the same name judges
 * candidates or existing dependencies against it.
 */
using System;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.StaticUtils;
using ZalreZo.Data;
using ZalreZo.StaticUtils;
using System.Collections.Generic;


namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Attribute class to add constraints for model dependencies (e.g. select a Character in a Character folder only)
    /// A derived attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class TraitModelDependencyTypeConstraintAttribute : ModelDependencyConstraintAttributeBase
    {
        /// <summary>
        /// aParentPropertyName is not used here; when no trait override is found, the framework
        /// check receives an empty type list.
        /// </summary>
        public override bool EvaluateCurrentModelCandidate(BusinessModel aParent, string aParentPropertyName, ModelDependency aModelDependency, IBaseModelBase aModel)
        {
            IEnumerable<TypeInfo> allowedTypes = ModelDependencyAttributesHelper.GetAllowedTypes(aParent, aModelDependency);
            return Elravo.ModelFramework.ModelDependencyAttributesHelper.EvaluateCurrentModelCandidate(allowedTypes, aModel);
        }

        /// <summary>
        /// Takes the parent from the dependency itself, so an existing dependency can be checked
        /// without a separate parent argument; the explicit cast throws if that parent is some
        /// other non-null type.
        /// </summary>
        public override bool EvaluateModelDependency(ModelDependency aModelDependency)
        {
            IEnumerable<TypeInfo> allowedTypes = ModelDependencyAttributesHelper.GetAllowedTypes((BusinessModel)aModelDependency.Parent, aModelDependency);
            return Elravo.ModelFramework.ModelDependencyAttributesHelper.EvaluateModelDependency(allowedTypes, aModelDependency);
        }
    }

}
