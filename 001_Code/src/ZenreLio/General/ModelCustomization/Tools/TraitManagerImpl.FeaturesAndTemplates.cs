/*
 * Builds the default character features and templates, and manages the feature overrides attached
 * to model templates: adding, removing and reordering them, and dropping what depends on a removed
 * feature or template. Each generator makes a model in the given folder, names it, adds it to the
 * folder, activates it, marks it edited, and only then fills it with traits or template features.
 * Calls that change a template run inside TraitManagerWrappingOrderTransaction.Do, and changes to
 * the template's Features list go through DoInCustodianMode. LockFeature, LockModelTemplate and
 * BeginEditTrait share the single mCurrentLockWrapper slot, so only one wrapper can be held at a
 * time; validators are cached per type in mTraitValidatorsCache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Aggregation.OwnerStrategy;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Locking;
using Elravo.ModelFramework.ObjectRefProxies;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.GlobalContextEx;
using Elravo.Tools.StaticUtils;
using ZalreZo.Bootstrapping;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Commands;
using Elravo.Wpf.Framework.MultiThreading;
using Elravo.Wpf.Framework.Utils;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public sealed partial class TraitManagerImpl : TraitManager
    {
        /// <summary>
        /// Builds the legacy basic character blueprint with nine text traits. VoiceId, Age,
        /// Species, BornIn, Sex, Occupation and Accent come from the small-text base trait;
        /// Personality and Appearance come from the medium-text one. Unlike
        /// GenerateEntityBasicCharFeature, Age and Sex are plain text here and VoiceId is included.
        /// </summary>
        public override FeatureBlueprint GenerateLegacyEntityBasicCharFeature(IFeaturesFolder aFolder)
        {
            FeatureBlueprint res = ModelGenerator.Make<FeatureBlueprint>(aFolder);
            res.DisplayName = GetApplicationLocalizedString("Elravo.ModelsEx.DefaultEntityTemplates.BasicCharFeature.Caption");
            res.TechnicalName = "DefaultBasicCharacterFeature";
            // The blueprint is placed in the folder before Custodians activates it and before any
            // trait is created under it.
            aFolder.Children.Add(res);
            Custodians.Instance.ActivateModel(res);
            SetHasBeenEdited(res);

            // Base trait overrides are read from the repository by fixed ids and passed to
            // CreateDefaultTextTrait as the template each new trait is built from.
            TraitOverride smallTextTemplate = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds.sSmallTextBasicTraitId);
            TraitOverride mediumTextTemplate = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds
                .sMediumTextBasicTraitId);
            TraitOverride largeTextTemplate = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds
            .sLargeTextBasicTraitId);

            // VoiceId is the only call here that passes the extra trailing false; the other traits
            // rely on the method's default for that argument.
            CreateDefaultTextTrait(res, smallTextTemplate, 0, 0, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.VoiceId.Caption",
                "VoiceId",
                false);

            CreateDefaultTextTrait(res, smallTextTemplate, 0, 1, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Age.Caption",
                "Age");

            CreateDefaultTextTrait(res, smallTextTemplate, 1, 1, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Species.Caption",
                "Species");

            CreateDefaultTextTrait(res, smallTextTemplate, 2, 1, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.BornIn.Caption",
                "BornIn");

            CreateDefaultTextTrait(res, smallTextTemplate, 0, 2, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Sex.Caption",
                "Sex");

            CreateDefaultTextTrait(res, smallTextTemplate, 1, 2, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Occupation.Caption",
                "Occupation");

            CreateDefaultTextTrait(res, smallTextTemplate, 2, 2, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Accent.Caption",
                "Accent");

            // The two medium-text traits pass 6 as the third number where every small-text trait
            // passes 0.
            CreateDefaultTextTrait(res, mediumTextTemplate, 0, 0, 6,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Personality.Caption",
                "Personality");

            CreateDefaultTextTrait(res, mediumTextTemplate, 1, 0, 6,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Appearance.Caption",
                "Appearance");

            return res;
        }

        /// <summary>
        /// Builds the legacy extended character blueprint with six medium-text traits, in the same
        /// order and with the same numbers as GenerateEntityExtendedCharFeature.
        /// </summary>
        public override FeatureBlueprint GenerateLegacyEntityExtendedCharFeature(IFeaturesFolder aFolder)
        {
            FeatureBlueprint res = ModelGenerator.Make<FeatureBlueprint>(aFolder);
            res.DisplayName = GetApplicationLocalizedString("Elravo.ModelsEx.DefaultEntityTemplates.ExtendedCharFeature.Caption");
            res.TechnicalName = "DefaultExtendedCharacterFeature";
            aFolder.Children.Add(res);
            Custodians.Instance.ActivateModel(res);
            SetHasBeenEdited(res);

            ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds.sSmallTextBasicTraitId);
            TraitOverride mediumTextTemplate = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds
                .sMediumTextBasicTraitId);
            TraitOverride largeTextTemplate = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds
            .sLargeTextBasicTraitId);

            CreateDefaultTextTrait(res, mediumTextTemplate, 0, 0, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Motivation.Caption",
                "Motivation");

            CreateDefaultTextTrait(res, mediumTextTemplate, 1, 0, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.InnerConflict.Caption",
                "InnerConflict");

            CreateDefaultTextTrait(res, mediumTextTemplate, 0, 1, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Skills.Caption",
                "Skills");

            CreateDefaultTextTrait(res, mediumTextTemplate, 1, 1, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Fears.Caption",
                "Fears");

            CreateDefaultTextTrait(res, mediumTextTemplate, 0, 2, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Habits.Caption",
                "Habits");

            CreateDefaultTextTrait(res, mediumTextTemplate, 1, 2, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.FurtherDetails.Caption",
                "FurtherDetails");

            return res;
        }

        /// <summary>
        /// Builds the current basic character blueprint. Age becomes a number trait and Sex an enum
        /// trait, and VoiceId is gone, so the remaining traits move up one in the second number.
        /// For example, legacy Age is (0, 1, 0) while here it is (0, 0, 0), and legacy Sex at (0,
        /// 2) is now (0, 1).
        /// </summary>
        public override FeatureBlueprint GenerateEntityBasicCharFeature(IFeaturesFolder aFolder)
        {
            FeatureBlueprint res = ModelGenerator.Make<FeatureBlueprint>(aFolder);
            res.DisplayName = GetApplicationLocalizedString("Elravo.ModelsEx.DefaultEntityTemplates.BasicCharFeature.Caption");
            res.TechnicalName = "DefaultBasicCharacterFeature";
            aFolder.Children.Add(res);
            Custodians.Instance.ActivateModel(res);
            SetHasBeenEdited(res);

            TraitOverride smallTextTemplate = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds.sSmallTextBasicTraitId);
            TraitOverride mediumTextTemplate = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds
                .sMediumTextBasicTraitId);
            TraitOverride largeTextTemplate = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds
            .sLargeTextBasicTraitId);

            CreateDefaultNumberTrait(res, 0, 0, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Age.Caption", "Age");

            CreateDefaultTextTrait(res, smallTextTemplate, 1, 0, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Species.Caption",
                "Species");

            CreateDefaultTextTrait(res, smallTextTemplate, 2, 0, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.BornIn.Caption",
                "BornIn");

            // The enum trait receives its three allowed values, Male, Female and Unknown, as a
            // string array.
            CreateDefaultEnumTrait(res, 0, 1, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Sex.Caption",
                "Sex", new[] { "Male", "Female", "Unknown" });

            CreateDefaultTextTrait(res, smallTextTemplate, 1, 1, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Occupation.Caption",
                "Occupation");

            CreateDefaultTextTrait(res, smallTextTemplate, 2, 1, 0, 
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Accent.Caption", 
                "Accent");

            // Personality and Appearance pass 4 as the third number here, where the legacy layout
            // passes 6.
            CreateDefaultTextTrait(res, mediumTextTemplate, 0, 0, 4, 
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Personality.Caption",
                "Personality");

            CreateDefaultTextTrait(res, mediumTextTemplate, 1, 0, 4,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Appearance.Caption",
                "Appearance");

            return res;
        }

        /// <summary>
        /// Builds the current extended character blueprint; its trait list, captions and numbers
        /// match the legacy extended version.
        /// </summary>
        public override FeatureBlueprint GenerateEntityExtendedCharFeature(IFeaturesFolder aFolder)
        {
            FeatureBlueprint res = ModelGenerator.Make<FeatureBlueprint>(aFolder);
            res.DisplayName = GetApplicationLocalizedString("Elravo.ModelsEx.DefaultEntityTemplates.ExtendedCharFeature.Caption");
            res.TechnicalName = "DefaultExtendedCharacterFeature";
            aFolder.Children.Add(res);
            Custodians.Instance.ActivateModel(res);
            SetHasBeenEdited(res);

            ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds.sSmallTextBasicTraitId);
            TraitOverride mediumTextTemplate = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds
                .sMediumTextBasicTraitId);
            TraitOverride largeTextTemplate = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds
            .sLargeTextBasicTraitId);

            CreateDefaultTextTrait(res, mediumTextTemplate, 0, 0, 0, 
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Motivation.Caption", 
                "Motivation");

            CreateDefaultTextTrait(res, mediumTextTemplate, 1, 0, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.InnerConflict.Caption",
                "InnerConflict");

            CreateDefaultTextTrait(res, mediumTextTemplate, 0, 1, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Skills.Caption",
                "Skills");

            CreateDefaultTextTrait(res, mediumTextTemplate, 1, 1, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Fears.Caption",
                "Fears");

            CreateDefaultTextTrait(res, mediumTextTemplate, 0, 2, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.Habits.Caption",
                "Habits");

            CreateDefaultTextTrait(res, mediumTextTemplate, 1, 2, 0,
                "Elravo.ModelsEx.DefaultEntityTemplates.Trait.FurtherDetails.Caption",
                "FurtherDetails");

            return res;
        }

        /// <summary>
        /// Deletes, depth first, every template-layer override that refers to the given feature.
        /// Ids come from the ModelTemplates referencing cache and are copied into a list first, so
        /// the loop runs over a fixed set while removals happen inside it.
        /// </summary>
        public override void RemoveFeatureDependencies(FeatureBase aFeatureBlueprint)
        {
            var referencingFeaturesIds = ReferencingCacheManager.GetReferencingModelGuids(aFeatureBlueprint, ModelTemplates).ToList();
            foreach(ulong featureId in referencingFeaturesIds)
            {
                var referencingFeature = ModelRepository.Instance.GetModel<FeatureOverride>(featureId);

                // Overrides that refer to this override are handled before it is removed, so a
                // chain A to B to C is cleared from the far end back.
                RemoveFeatureDependencies(referencingFeature);

                // Only overrides in the ModelTemplate layer are removed from their parent
                // template; overrides in any other layer stay in place.
                FeatureOverride.FeatureLayers layer = GetFeatureLayer(referencingFeature);
                switch(layer)
                {
                case FeatureOverride.FeatureLayers.ModelTemplate:
                    var feature = (ModelTemplate)referencingFeature.Parent;
                    feature.DoInCustodianMode(mdl => mdl.Features.RemoveAndDispose(referencingFeature));
                    break;
                default:
                    break;
                }
            }

            // After the whole tree is handled, the decorator update payload is attached to the
            // current order once for this call.
            OrderManager.Instance.AttachOrderPayload(sUpdateDecoratorsOrderPayload);
        }

        /// <summary>
        /// Anything that is not a FeatureOverride, including a plain blueprint, counts as the
        /// FeatureBlueprint layer. A null argument also lands there, since the `as` cast yields
        /// null.
        /// </summary>
        public override FeatureOverride.FeatureLayers GetFeatureLayer(FeatureBase aFeatureObject)
        {
            var featureOverride = aFeatureObject as FeatureOverride;
            return featureOverride == null ? FeatureOverride.FeatureLayers.FeatureBlueprint : featureOverride.FeatureLayer;
        }

        /// <summary>
        /// Refuses to lock while any wrapper is held, whether it came from this method,
        /// LockModelTemplate or elsewhere. The held-wrapper check runs before the LockManager
        /// check, so with both problems the InvalidOperationException wins.
        /// </summary>
        public override FeatureWrapperLock LockFeature(FeatureBlueprint aFeature)
        {
            if(mCurrentLockWrapper != null)
            {
                throw new InvalidOperationException("Some object is already locked!");
            }

            if(!LockManager.Instance.IsAcquired(aFeature))
            {
                throw new BusinessModelNotAquiredException(aFeature);
            }

            var result = new FeatureWrapperLock(aFeature);
            mCurrentLockWrapper = result;

            return result;
        }

        /// <summary>
        /// Adds an override of a blueprint to a template as one undoable order. The duplicate test
        /// compares home features, so any existing override of the same blueprint counts as a
        /// duplicate, not only the same object.
        /// </summary>
        public override FeatureOverride CreateTemplateFeature(FeatureBlueprint aOriginFeature, ModelTemplate aTargetTemplate)
        {
            if(ContainsFeature(aOriginFeature, aTargetTemplate))
            {
                throw new ArgumentException("Origin feature is already contained in target template!", "aOriginFeature");
            }

            FeatureOverride ret = null;
            // ret is assigned inside the callback and read after Do returns. It stays null if the
            // callback is not run.
            TraitManagerWrappingOrderTransaction.Do(aTargetTemplate, "Elravo.ModelsEx.Orders.ModelCustomization.CreateTemplateFeature.Caption",
                () =>
                {
                    ret = CreateFeatureOverride(aOriginFeature, FeatureOverride.FeatureLayers.ModelTemplate, aTargetTemplate);

                    aTargetTemplate.DoInCustodianMode(template => template.Features.Add(ret));
                    // The new override is activated only when the target is not the model being
                    // edited right now.
                    if(aTargetTemplate != CurrentlyEditedModel)
                    {
                        Custodians.Instance.ActivateModel(ret);
                    }
                });

            return ret;
        }

        /// <summary>
        /// Resolves both sides to their home blueprint. An override whose home is blueprint B
        /// matches a template holding any override that also resolves to B.
        /// </summary>
        public override bool ContainsFeature(FeatureBase aFeature, ModelTemplate aModelTemplate)
        {
            FeatureBlueprint rootFeature = GetHomeFeature(aFeature);
            return aModelTemplate.Features.Any((FeatureOverride feature) => GetHomeFeature(feature) == rootFeature);
        }

        /// <summary>
        /// A feature counts as in-place when the blueprint it resolves to has the Virtual feature
        /// type.
        /// </summary>
        public override bool IsInplaceFeature(FeatureBase aFeature)
        {
            FeatureBlueprint home = GetHomeFeature(aFeature);
            return home.FeatureType == FeatureBlueprint.FeatureTypes.Virtual;
        }

        /// <summary>
        /// An empty sequence returns before any transaction is opened. Otherwise the outer
        /// transaction targets the first feature's parent template, and each item is removed
        /// through RemoveTemplateFeature, which opens its own transaction inside this one.
        /// </summary>
        public override void RemoveTemplateFeatures(System.Collections.Generic.IEnumerable<FeatureOverride> aFeatures)
        {
            FeatureOverride feature = aFeatures.FirstOrDefault();
            if(feature == null)
            {
                return;
            }

            TraitManagerWrappingOrderTransaction.Do(
                (ModelTemplate)feature.Parent,
                "Elravo.ModelsEx.Orders.ModelCustomization.RemoveTemplateFeature.Caption",
                () =>
                {
                    foreach(FeatureOverride featureOverride in aFeatures)
                    {
                        RemoveTemplateFeature(featureOverride);
                    }
                });
        }

        /// <summary>
        /// Only template-layer overrides are accepted. The override leaves the template's Features
        /// list in custodian mode first and is disposed afterwards, both within one order.
        /// </summary>
        public override void RemoveTemplateFeature(FeatureOverride aFeature)
        {
            if(aFeature.FeatureLayer != FeatureOverride.FeatureLayers.ModelTemplate)
            {
                throw new ArgumentException(String.Format("Trait {0} is not in Model Template layer!", aFeature.DisplayName));
            }

            var template = (ModelTemplate)aFeature.Parent;

            TraitManagerWrappingOrderTransaction.Do(template, "Elravo.ModelsEx.Orders.ModelCustomization.RemoveTemplateFeature.Caption",
                () =>
                {
                    template.DoInCustodianMode(
                        mdl => template.Features.Remove(aFeature));
                    aFeature.WrappedDispose();
                });
        }

        /// <summary>
        /// Removes the override and puts it back at aNewPos, which indexes the list after removal;
        /// any position at or past the shortened count appends. With [A, B, C], moving A to 1 gives
        /// [B, A, C]; moving A to 2 finds count 2 and appends, giving [B, C, A].
        /// </summary>
        public override void MoveTemplateFeature(FeatureOverride aFeature, int aNewPos)
        {
            if(aFeature.FeatureLayer != FeatureOverride.FeatureLayers.ModelTemplate)
            {
                throw new ArgumentException(String.Format("Trait {0} is not in Model Template layer!", aFeature.DisplayName));
            }

            var template = (ModelTemplate)aFeature.Parent;

            TraitManagerWrappingOrderTransaction.Do(template, "Elravo.ModelsEx.Orders.ModelCustomization.MoveTemplateFeature.Caption",
                () =>
                {
                    template.DoInCustodianMode(
                        mdl =>
                        {
                            mdl.Features.Remove(aFeature);
                            if(aNewPos >= mdl.Features.Count)
                            {
                                mdl.Features.Add(aFeature);
                            }
                            else
                            {
                                mdl.Features.Insert(aNewPos, aFeature);
                            }
                        });
                });
        }

        /// <summary>
        /// Returns the id registered for aType in sAllowAllModelTemplatesIdDict, indexing directly
        /// with no fallback for an unregistered type.
        /// </summary>
        public static ulong GetAllModelTemplatesAllowedId(Type aType)
        {
            return sAllowAllModelTemplatesIdDict[aType];
        }

        /// <summary>
        /// Same direct lookup as above, but in sAllowUnsetModelTemplatesIdDict.
        /// </summary>
        public static ulong GetUnsetModelTemplateAllowedId(Type aType)
        {
            return sAllowUnsetModelTemplatesIdDict[aType];
        }

        /// <summary>
        /// True only for ids held in sPseudoModelTemplateIds.
        /// </summary>
        public static bool IsPseudoModelTemplateId(ulong aId)
        {
            return sPseudoModelTemplateIds.Contains(aId);
        }

        /// <summary>
        /// The icon bytes are assigned inside an order transaction, so the change is recorded under
        /// the SetTemplateIcon caption.
        /// </summary>
        public override void SetIconData(ModelTemplate aModelTemplate, byte[] aData)
        {
            TraitManagerWrappingOrderTransaction.Do(
                aModelTemplate,
                "Elravo.ModelsEx.Orders.ModelCustomization.SetTemplateIcon.Caption",
                () => { aModelTemplate.IconData = aData; });
        }

        /// <summary>
        /// Same single-slot rules as LockFeature: no wrapper may already be held, and the template
        /// must already be acquired in LockManager.
        /// </summary>
        public override ModelTemplateWrapperLock LockModelTemplate(ModelTemplate aModelTemplate)
        {
            if(mCurrentLockWrapper != null)
            {
                throw new InvalidOperationException("Some object is already locked!");
            }

            if(!LockManager.Instance.IsAcquired(aModelTemplate))
            {
                throw new BusinessModelNotAquiredException(aModelTemplate);
            }

            var result = new ModelTemplateWrapperLock(aModelTemplate);
            mCurrentLockWrapper = result;

            return result;
        }

        /// <summary>
        /// Runs two passes over the referencing caches for a template. The first resets every model
        /// using the template to no template. The second removes the template from each trait's
        /// AllowedModelTemplates metadata. Each pass acts only on models whose lock is acquired,
        /// and the decorator update payload is attached at the end.
        /// </summary>
        public override void RemoveModelTemplateDependencies(ModelTemplate aModelTemplate)
        {
            var dependentModelIds = ReferencingCacheManager.GetReferencingModelGuids(aModelTemplate, ModelTemplates).ToList();
            foreach(ulong modelId in dependentModelIds)
            {
                //set to empty
                var model = ModelRepository.Instance.GetModel<FeatureStorage>(modelId);
                if(LockManager.Instance.IsAcquired(model))
                {
                    // Passing null makes SwitchModelTemplate use template id 0; it throws if the
                    // storage's origin template id is already 0.
                    SwitchModelTemplate(null, (IModelWithFeatureStorage)model.Parent);
                }
            }

            // Removal below matches entries by ModelReference<ModelTemplate> equality against this
            // reference, built once before the loop.
            var templateRef = new ModelReference<ModelTemplate>(aModelTemplate);
            var dependentTraitsIds = ReferencingCacheManager.GetReferencingModelGuids(aModelTemplate, AllowedModelTemplatesMetaData).ToList();
            foreach(ulong traitId in dependentTraitsIds)
            {
                //remove from metadata
                var trait = (TraitOverride)ModelRepository.Instance.GetModel<TraitOverrideMetaData>(traitId).Parent;
                if(LockManager.Instance.IsAcquired(trait))
                {
                    var modelTemplatesList = GetResolvedMetaData<List<ModelReference<ModelTemplate>>>(trait, "AllowedModelTemplates", TraitOverrideMetaData.MetaDataTypes.Value);
                    // The resolved list is copied before Remove, so the change happens on a new
                    // list, which is then written back as the trait's override value.
                    modelTemplatesList = new List<ModelReference<ModelTemplate>>(modelTemplatesList);
                    modelTemplatesList.Remove(templateRef);
                    OverrideTraitDataValue(trait, "AllowedModelTemplates", modelTemplatesList, false);
                }
            }

            OrderManager.Instance.AttachOrderPayload(sUpdateDecoratorsOrderPayload);
        }

        /// <summary>
        /// Creates the main character template and adds overrides for the basic and then the
        /// extended blueprint, each through CreateTemplateFeature with its own order. Passing the
        /// same blueprint for both makes the second call throw through the duplicate check.
        /// </summary>
        public override ModelTemplate GenerateMainCharacterDefaultEntityTemplate(IModelTemplatesTypedFolder aFolder, FeatureBlueprint aBasicFeature,
            FeatureBlueprint aExtendedFeature)
        {
            var modelTemplate = ModelGenerator.Make<ModelTemplate>(aFolder);
            modelTemplate.DisplayName = GetApplicationLocalizedString("Elravo.ModelsEx.DefaultEntityTemplates.MainCharTemplate.Caption");
            modelTemplate.TechnicalName = "DefaultMainCharacterTemplate";
            aFolder.Children.Add(modelTemplate);
            Custodians.Instance.ActivateModel(modelTemplate);
            SetHasBeenEdited(modelTemplate);

            CreateTemplateFeature(aBasicFeature, modelTemplate);
            CreateTemplateFeature(aExtendedFeature, modelTemplate);

            return modelTemplate;
        }

        /// <summary>
        /// Same steps as the main character template, but only the basic blueprint is attached.
        /// </summary>
        public override ModelTemplate GenerateSupportingCharacterDefaultTemplate(ModelTemplatesTypedFolder aFolder, FeatureBlueprint aBasicFeature)
        {
            var modelTemplate = ModelGenerator.Make<ModelTemplate>(aFolder);
            modelTemplate.DisplayName = GetApplicationLocalizedString("Elravo.ModelsEx.DefaultEntityTemplates.SupportingCharTemplate.Caption");
            modelTemplate.TechnicalName = "DefaultSupportingCharacterTemplate";
            aFolder.Children.Add(modelTemplate);
            Custodians.Instance.ActivateModel(modelTemplate);
            SetHasBeenEdited(modelTemplate);

            CreateTemplateFeature(aBasicFeature, modelTemplate);

            return modelTemplate;
        }

        /// <summary>
        /// A null template maps to id 0, so switching a model that already has no template to null
        /// throws, just as switching to its current template does. The actual change is done by
        /// SetModelTemplate inside one order targeting the parent model.
        /// </summary>
        public override void SwitchModelTemplate(ModelTemplate aTemplate, IModelWithFeatureStorage aParent)
        {
            ulong templateId = aTemplate == null ? 0 : aTemplate.Id;
            if(aParent.FeatureStorage.OriginTemplate.Id == templateId)
            {
                throw new ArgumentException("Model already implements this template!");
            }

            GWrappingOrderTransaction<WrappingOrder>.Do(
                (BusinessModel)aParent, 
                "Elravo.ModelsEx.Orders.ModelCustomization.SwitchModelTemplate.Caption",
                () =>
                {
                    SetModelTemplate(aTemplate, aParent);
                });
        }

        /// <summary>
        /// Each referencing id is resolved to its model and then to that model's parent. The
        /// HashSet collapses parents reached through more than one id into one entry.
        /// </summary>
        public override HashSet<IModelWithFeatureStorage> GetReferencingModels(ModelTemplate aModelTemplate)
        {
            return new HashSet<IModelWithFeatureStorage>(ReferencingCacheManager.GetReferencingModelGuids(aModelTemplate, ModelTemplates).Select((ulong guid) =>
                {
                    return (IModelWithFeatureStorage)ModelRepository.Instance.GetModel<HierarchicalModel>(guid).Parent;
                }));
        }

        /// <summary>
        /// Creates the validator through reflection on the first request for a type and stores it.
        /// Later requests get that same instance, so it is shared by every caller.
        /// </summary>
        public override ITraitValidator LookupTraitValidator(TypeInfo aValidatorType)
        {
            ITraitValidator ret;
            if(!mTraitValidatorsCache.TryGetValue(aValidatorType, out ret))
            {
                ret = (ITraitValidator)ReflectUtils.FastCreateObject(aValidatorType.DotNetType);
                mTraitValidatorsCache[aValidatorType] = ret;
            }

            return ret;
        }

        /// <summary>
        /// The lock must be the very wrapper stored in mCurrentLockWrapper. The locked object is
        /// snapshotted and rebuilt as a separate TraitTemplate, so edits go to that copy; editing
        /// mode is entered only after the copy exists.
        /// </summary>
        internal override TraitTemplate BeginEditTrait(TraitWrapperLock aLock)
        {
            if(aLock != mCurrentLockWrapper)
            {
                throw new ArgumentException("Lock argument is not trait manager's current lock!");
            }

            var serialized = SnapshotHelper.SnapshotOdt(aLock.LockedObject, true);
            var result = SnapshotHelper.CreateOdtFromSnapshot<TraitTemplate>(serialized, null, true);
            EnterEditing();

            return result;
        }
    }
}
