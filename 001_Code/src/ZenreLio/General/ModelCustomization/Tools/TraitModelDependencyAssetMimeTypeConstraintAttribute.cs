using System;
using ZenreLio.Assets.Tools;


namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Attribute class to add constraints for model dependencies (e.g. select a Character in a Character folder only)
    /// A derived attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class TraitModelDependencyAssetMimeTypeConstraintAttribute : Elravo.ModelFramework.ModelDependencyConstraintAttributeBase
    {
        public override bool EvaluateCurrentModelCandidate(Elravo.ModelFramework.BusinessModel aParent, string aParentPropertyName, Elravo.ModelFramework.ModelDependency aModelDependency, Elravo.ModelFramework.IBaseModelBase aModel)
        {
            // The allowed MIME types depend on both the parent model and this dependency, so one
            // property can allow different assets per parent.
            string allowedMimeTypes = ModelDependencyAttributesHelper.GetAllowedMimeTypes(aParent, aModelDependency);
            // The candidate is judged only against the resolved MIME type list. The parent
            // property name plays no part.
            return ZenreLio.Assets.Tools.ModelDependencyAttributesHelper.EvaluateCurrentModelCandidate(allowedMimeTypes, aModel, false);
        }

    }
}
