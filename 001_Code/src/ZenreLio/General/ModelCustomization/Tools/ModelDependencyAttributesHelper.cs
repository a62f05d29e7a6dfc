/*
 * Decides whether a model may be chosen for a model dependency, based on constraints stored as
 * metadata on a trait override. The three public getters first find that trait override through
 * GetTraitOverrideFromParent, then read from its resolved metadata the allowed model types, the
 * asset categories (turned into a mime filter) or the template references. The lookup climbs up
 * from the dependency's parent or, inside a template's feature storage, maps the overridden value
 * back to the template's shared trait. EvaluateCurrentModelCandidate then checks a candidate
 * against the template list produced by GetAllowedModelTemplateIds. When no trait override is
 * found, the getters return an empty list or null.
 */
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework;
using ZenreLio.Assets.Tools;
using ZenreLio.Tools;
using Elravo.Tools.StaticUtils;
using ZalreZo.Data;
using ZalreZo.StaticUtils;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public static class ModelDependencyAttributesHelper
    {
        /// <summary>
        /// Returns true when aModel may be chosen under the given template references. The checks
        /// run in order: an empty list rejects, models without feature storage pass, then the
        /// pseudo ids and the model's own origin template are tried, and a type-based rule decides
        /// last.
        /// </summary>
        public static bool EvaluateCurrentModelCandidate(IEnumerable<ModelReference<ModelTemplate>> aAllowedModelTemplateIds, IBaseModelBase aModel)
        {
            // True when the list is empty or its first entry is null; no candidate can then match.
            if (aAllowedModelTemplateIds.FirstOrDefault() == null)
            {
                return false; // no template id -> no candidate possible
            }

            var modelWithFeatureStorage = aModel as IModelWithFeatureStorage;
            if (modelWithFeatureStorage == null)
            {
                return true;  // no model with feature storage -> no template id to compare -> candidate is always okay
            }

            // An origin template Id of 0 marks a model with no template. The pseudo ids compared
            // here and below reach this method only because GetAllowedModelTemplateIds keeps
            // pseudo ids even though they resolve to no template.
            if (modelWithFeatureStorage.FeatureStorage.OriginTemplate.Id == 0 &&
                aAllowedModelTemplateIds.Contains(new ModelReference<ModelTemplate>(TraitManager.GetUnsetModelTemplateAllowedId(
                    aModel.GetType())))) 
            {
                return true; // candidate has no template id and a "no selection" template id is allowed
            }
            if(modelWithFeatureStorage.FeatureStorage.OriginTemplate.Id != 0 && 
                (aAllowedModelTemplateIds.Contains(modelWithFeatureStorage.FeatureStorage.OriginTemplate) ||    // concrete template id is allowed
                 aAllowedModelTemplateIds.Contains(new ModelReference<ModelTemplate>(TraitManager.GetAllModelTemplatesAllowedId(
                     aModel.GetType()))))) // "all" template id is allowed
            {
                return true;
            }

            // Template references that don't resolve are dropped, and the rest give the model
            // types their templates stand for.
            var allowedTemplates = new HashSet<TypeInfo>(aAllowedModelTemplateIds.Select(
                 id => id.Model).Where(r => r != null).Select(m => m.ModelType));

            // A model whose type no allowed template covers passes, while one whose type is
            // covered but whose own template matched nothing above fails. Example: the list holds
            // only a template for type A; a type-B model passes, and a type-A model built from
            // another template fails.
            if (!allowedTemplates.Contains(aModel.TypeInfo))
                return true;

            return false;
        }

        /// <summary>
        /// Gives an empty list rather than null when no trait override is found; otherwise it gives
        /// whatever the metadata resolves to.
        /// </summary>
        public static IEnumerable<TypeInfo> GetAllowedTypes(BusinessModel aParent, ModelDependency aModelDependency)
        {
            var traitOverride = GetTraitOverrideFromParent(aParent, aModelDependency);
            if (traitOverride == null)
            {
                return new List<TypeInfo>();
            }

            return TraitManager.Instance.GetResolvedMetaData<List<TypeInfo>>(traitOverride, "AllowedModelTypes",
                TraitOverrideMetaData.MetaDataTypes.Value);
        }

        /// <summary>
        /// Null means no trait override was found; otherwise the allowed asset categories become a
        /// filter string through ModelFilterHelper.
        /// </summary>
        public static string GetAllowedMimeTypes(BusinessModel aParent, ModelDependency aModelDependency)
        {
            var traitOverride = GetTraitOverrideFromParent(aParent, aModelDependency);
            if (traitOverride == null)
            {
                return null;
            }

            FileCategory.Names allowedCategories = TraitManager.Instance.GetResolvedMetaData<FileCategory.Names>(traitOverride, "AllowedAssetCategories",
                TraitOverrideMetaData.MetaDataTypes.Value);

            return ModelFilterHelper.CreateFilter(allowedCategories);
        }

        public static List<ModelReference<ModelTemplate>> GetAllowedModelTemplateIds(BusinessModel aParent, ModelDependency aModelDependency)
        {
            var traitOverride = GetTraitOverrideFromParent(aParent, aModelDependency);
            if (traitOverride == null)
            {
                return new List<ModelReference<ModelTemplate>>();
            }

            List<ModelReference<ModelTemplate>> allowedIds = TraitManager.Instance.GetResolvedMetaData<List<ModelReference<ModelTemplate>>>(traitOverride,
               "AllowedModelTemplates",
                TraitOverrideMetaData.MetaDataTypes.Value);

            // The resolved metadata may be null; callers still get an empty list.
            if (allowedIds == null) return new List<ModelReference<ModelTemplate>>();

            // Keeps references that resolve to a template, plus the pseudo ids tested in
            // EvaluateCurrentModelCandidate, which resolve to none.
            return allowedIds.Where(aTemplateRef => aTemplateRef.Model != null || TraitManager.IsPseudoModelTemplateId(aTemplateRef.Id)).ToList();
        }

        /// <summary>
        /// Finds the trait override holding the constraint metadata: aParent, its parent or its
        /// grandparent, whichever is one first. Otherwise, when aParent or its parent is a feature
        /// storage, it uses the matching trait of that storage's origin template. Returns null when
        /// nothing is found.
        /// </summary>
        private static TraitOverride GetTraitOverrideFromParent(BusinessModel aParent, ModelDependency aModelDependency)
        {
            // Both aParent and its parent must exist, since aParent.Parent.Parent is read below.
            if (!DebugUtils.Verify(aParent != null && (aParent.Parent != null), "Model dependency has no valid parent to process in constraint attributes! Inform JoMu!"))
            {
                return null; // practically not possible
            }

            var traitOverride = aParent as TraitOverride;
            if (traitOverride == null)
            {
                traitOverride = aParent.Parent as TraitOverride;
            }

            if (traitOverride == null)
            {
                traitOverride = aParent.Parent.Parent as TraitOverride;
            }

            if (traitOverride == null)
            {
                if (aParent is FeatureStorage ||
                    aParent.Parent is FeatureStorage)
                {
                    // special case: for model dependencies in model template features the parent is a feature storage of the edited template (overrides)
                    // -> find the feature and trait override by the template def property value to detect the constraint attribute
                    ICParent compareValue = (aParent is FeatureStorage) ? (ICParent) aModelDependency : aParent;

                    FeatureStorage featureStorage = aParent as FeatureStorage ?? aParent.Parent as FeatureStorage;
                    if (featureStorage != null && featureStorage.OriginTemplate.Model != null)
                    {
                        var override_ = featureStorage.ValueOverrides.FirstOrDefault(
                            p => ReferenceEquals(p.Value, compareValue));
                        // Also screens out the default entry FirstOrDefault returns when nothing
                        // matches, whose Value is null, as long as compareValue is not null.
                        if (ReferenceEquals(override_.Value, compareValue))
                        {
                            var featureTrait = override_.Key.Model;

                            if (featureTrait != null)
                            {
                                var blueprintFeature = featureTrait.Parent as FeatureBlueprint;

                                if (blueprintFeature != null)
                                {
                                    // Maps the edited trait to the template's own copy: first the
                                    // shared feature whose base feature is the trait's blueprint
                                    // feature, then its trait whose base trait is this trait.
                                    var sharedFeature = 
                                        featureStorage.OriginTemplate.Model.Features.FirstOrDefault(f => f.BaseFeature.Id == blueprintFeature.Id);

                                    if (sharedFeature != null)
                                    {
                                        var sharedTrait =
                                            sharedFeature.Traits.FirstOrDefault(t => t.BaseTrait.Id == featureTrait.Id);

                                        if (sharedTrait != null)
                                        {
                                            traitOverride = sharedTrait;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }


            return traitOverride;
        }
    }
}
