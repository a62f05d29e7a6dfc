using System;
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Utils;


namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Attribute class to add constraints for model dependencies (e.g. select a Character in a Character folder only)
    /// A derived attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class TraitModelDependencyModelTemplateConstraintAttribute : ModelDependencyConstraintAttributeBase
    {
        public override bool EvaluateCurrentModelCandidate(BusinessModel aParent, string aParentPropertyName, ModelDependency aModelDependency, IBaseModelBase aModel)
        {
            // The allowed templates are looked up per parent and dependency on each call, so
            // changes to the parent's configuration take effect without caching.
            List<ModelReference<ModelTemplate>> allowedTemplateIds = ModelDependencyAttributesHelper.GetAllowedModelTemplateIds(aParent, aModelDependency);
            // The candidate is accepted or rejected by comparing it with these template references
            // only.
            return ModelDependencyAttributesHelper.EvaluateCurrentModelCandidate(allowedTemplateIds, aModel);
        }
    }
}
