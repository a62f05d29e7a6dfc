/*
 * Partial members of TraitManagerImpl that finish or cancel edits on trait templates, feature
 * blueprints and model templates, plus private helpers for trait data overrides. An edit is tied
 * to the lock object stored in mCurrentLockWrapper. A Begin method clones the locked model through
 * a snapshot and calls EnterEditing. Finish swaps ids, replaces the locked model with the edited
 * copy at the same child index, resolves references and calls LeaveEditing(true). Cancel calls
 * LeaveEditing(false) and disposes the copy. The helpers read or create per-property override
 * metadata on trait overrides, wrapping user-visible text changes in an order transaction.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Elravo.Localization;
using Elravo.Model;
using Elravo.ModelsEx.General.ElravoObject.ContentTypes;
using Elravo.ModelsEx.General.Display;
using Elravo.ModelsEx.ProjectPartitioning;
using Elravo.ModelsEx.Orders;
using Elravo.ModelsEx.ModelCustomization.BoardContent;
using Elravo.ModelsEx.ModelCustomization.Models;
using Elravo.ModelsEx.ModelCustomization.Fields;
using Elravo.ModelsEx.ModelCustomization.Traits;
using Elravo.ModelsEx.Packager;
using Elravo.ModelsEx.Packager.Legacy;
using Elravo.ModelsEx.Utils;
using ZalreZo.StaticUtils;
using Elravo.ModelsEx.ModelCustomization.Features;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Commands;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.ExpressoEngine;
using Elravo.ModelFramework.Lazy;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.MacroOrder;
using Elravo.ModelFramework.ProjectPartitioning;
using Elravo.ModelFramework.Serialization;
using Elravo.ModelFramework.Serialization.SnapshotSerializer;
using Elravo.ModelFramework.Utils;
using Elravo.ModelFramework.Locking;
using ZalreZo;
using ZalreZo.Manifests;
using ZalreZo.Bootstrapping;
using Elravo.Wpf.Framework.Commands;
using AttributeUtils = Elravo.ModelFramework.Attributes.AttributeUtils;
using History = Elravo.Wpf.Framework.Commands.ChangeTrackingManager.History;
using Elravo.ModelsEx.General;
#endregion

namespace ZenreLio.General.ModelCustomization.Tools
{
    public sealed partial class TraitManagerImpl : TraitManager
    {
        #region Public Methods, Properties & Events

        #region Edit Trait 

        /// <summary>
        /// Commits the edited copy of a trait template and returns it. While ReplaceTraitTemplate
        /// runs, the copy holds the lock's parent. The parent is cleared before the locked template
        /// is disposed and the copy is inserted at the lock's recorded ChildIndex.
        /// LeaveEditing(true, ...) runs only after the occluded block has completed.
        /// </summary>
        internal override TraitTemplate FinishEditTrait(TraitWrapperLock aLock)
        {
            // Only the lock currently held by this manager may be finished; any other lock throws
            // before the model tree is touched.
            if (aLock != mCurrentLockWrapper)
                throw new ArgumentException("Lock argument is not trait manager's current lock!");

            // Every tree change runs inside one MacroOrderManager.DoOccluded call. Only the
            // LeaveEditing call and the return come after it.
            MacroOrderManager.DoOccluded(() =>
            {                
                try
                {
                    // Ids are exchanged first, so the replacement, the insert and the reference
                    // resolution below all see the ids already swapped.
                    aLock.SwapIds();

                    // The parent is assigned only for the ReplaceTraitTemplate call and is set
                    // back to null on the next step. The copy is then attached to the tree by the
                    // Children.Insert call instead.
                    aLock.EditedObject.Parent = aLock.Parent;
                    ReplaceTraitTemplate(aLock.EditedObject);

                    // kick out shadowed template and insert edited template
                    aLock.EditedObject.Parent = null;
                    // Disposal of the locked template goes through DebugUtils.DoGracefully and
                    // happens before the edited copy is inserted.
                    DebugUtils.DoGracefully(() => aLock.LockedObject.WrappedDispose());
                    // Inserting at the index recorded in the lock keeps the template's position
                    // among its siblings.
                    aLock.Parent.Children.Insert(aLock.ChildIndex, aLock.EditedObject);

                    // update sensitive model reference content
                    Custodians.Instance.ResolveSensitiveModelReferences(aLock.EditedObject);

                    // lazy validation after top-level operation finished
                    ModelRepository.Instance.LazyMatchWithDependencyConstraints();
                }
                catch (Exception e)
                {
                    // Any exception from the replacement steps goes to
                    // ApplicationManifest.FatalExit instead of reaching the caller.
                    ApplicationManifest.FatalExit(e);
                }
            });
            // Passing true reports a committed edit, together with the locked object's current id.
            LeaveEditing(true, aLock.EditedBusinessModel, aLock.LockedObject.Id);
            return aLock.EditedObject;
        }

        /// <summary>
        /// Discards the edited copy and returns the locked trait template unchanged. No ids are
        /// swapped and the tree is not modified. LeaveEditing(false, ...) runs before the copy is
        /// disposed.
        /// </summary>
        internal override TraitTemplate CancelEditTrait(TraitWrapperLock aLock)
        {
            if (aLock != mCurrentLockWrapper)
                throw new ArgumentException("Lock argument is not trait manager's current lock!");

            LeaveEditing(false, aLock.EditedBusinessModel, aLock.LockedObject.Id);
            aLock.EditedObject.WrappedDispose();
            return aLock.LockedObject;
        }

        #endregion

        #region Edit Feature

        /// <summary>
        /// Returns a clone of the locked feature blueprint, built by taking a snapshot and
        /// re-creating a FeatureBlueprint from it. The locked blueprint stays in the tree until
        /// FinishEditFeature or CancelEditFeature runs. EnterEditing is called only after the clone
        /// exists, so a failing snapshot leaves the editing state unchanged.
        /// </summary>
        internal override FeatureBlueprint BeginEditFeature(FeatureWrapperLock aLock)
        {
            if (aLock != mCurrentLockWrapper)
                throw new ArgumentException("Lock argument is not trait manager's current lock!");

            var snap = SnapshotHelper.SnapshotOdt(aLock.LockedObject, true);
            var klon = SnapshotHelper.CreateOdtFromSnapshot<FeatureBlueprint>(snap, null, true);

            EnterEditing();

            return klon;
        }

        /// <summary>
        /// Commits the edited feature blueprint. It follows the same steps as FinishEditTrait,
        /// using ReplaceFeature with the lock's TraitMap. It also reconciles every trait the map
        /// pairs with an original: base trait references, ids and canvas position keys.
        /// </summary>
        internal override FeatureBlueprint FinishEditFeature(FeatureWrapperLock aLock)
        {
            if (aLock != mCurrentLockWrapper)
                throw new ArgumentException("Lock argument is not trait manager's current lock!");

            MacroOrderManager.DoOccluded(() =>
            {
                try
                {
                    aLock.SwapIds();
                    ReplaceFeature(aLock.EditedObject, aLock.TraitMap);

                    // care for base trait references
                    foreach (TraitOverride candidate in aLock.EditedObject.Traits)
                    {
                        TraitOverride original;
                        if (aLock.TraitMap.TryGetValue(candidate, out original))
                        {
                            // When the edited trait now points to a different base trait, the
                            // original's BaseTrait is replaced in custodian mode with a reference
                            // to the candidate's base id.
                            if (candidate.BaseTrait.Id != original.BaseTrait.Id)
                            {
                                var t = candidate;
                                original.DoInCustodianMode(mdl => mdl.BaseTrait = new ModelReference<TraitBase>(t.BaseTrait.Id));
                            }

                            // This reference is built from the candidate's id before SwapIds runs,
                            // so it still matches the key under which the position was stored.
                            // Example: candidate id 7 and original id 3 give mref 7. After the
                            // swap the candidate carries 3, and the position stored under 7 is
                            // moved to key 3.
                            ModelReference<TraitOverride> mref = new ModelReference<TraitOverride>(candidate.Id);
                            SwapIds(original, candidate);

                            System.Windows.Point candidatePosition;
                            if (aLock.EditedObject.TraitPositions.TryGetValue(mref, out candidatePosition))
                            {
                                // adjust trait canvas position
                                aLock.EditedObject.TraitPositions.Remove(mref);
                                // The position is stored again under the candidate's id after the
                                // swap.
                                aLock.EditedObject.TraitPositions[new ModelReference<TraitOverride>(candidate.Id)] = candidatePosition;
                            }
                        }
                    }
                    // The locked blueprint is disposed before the edited one takes its slot at
                    // ChildIndex.
                    DebugUtils.DoGracefully(() => aLock.LockedObject.WrappedDispose());
                    aLock.Parent.Children.Insert(aLock.ChildIndex, aLock.EditedObject);
                    // update sensitive model reference content
                    Custodians.Instance.ResolveSensitiveModelReferences(aLock.EditedObject);
                    // Constraint matching is requested only after all traits have been reconciled
                    // and the blueprint has been inserted.
                    ModelRepository.Instance.LazyMatchWithDependencyConstraints();
                }
                catch (Exception e)
                {
                    ApplicationManifest.FatalExit(e);
                }
            });
            // The commit is reported after the occluded block has completed.
            LeaveEditing(true, aLock.EditedBusinessModel, aLock.LockedObject.Id);
            return aLock.EditedObject;
        }

        /// <summary>
        /// Drops the edited blueprint copy and hands back the locked one. The tree and the ids are
        /// not touched.
        /// </summary>
        internal override FeatureBlueprint CancelEditFeature(FeatureWrapperLock aLock)
        {
            if (aLock != mCurrentLockWrapper)
                throw new ArgumentException("Lock argument is not trait manager's current lock!");

            LeaveEditing(false, aLock.EditedBusinessModel, aLock.LockedObject.Id);
            aLock.EditedObject.WrappedDispose();
            return aLock.LockedObject;
        }

        #endregion

        #region Edit ModelTemplate

        /// <summary>
        /// Returns a snapshot clone of the locked model template and enters editing. It is built
        /// the same way as BeginEditFeature.
        /// </summary>
        internal override ModelTemplate BeginEditModelTemplate(ModelTemplateWrapperLock aLock)
        {
            if (aLock != mCurrentLockWrapper)
                throw new ArgumentException("Lock argument is not trait manager's current lock!");

            var snap = SnapshotHelper.SnapshotOdt(aLock.LockedObject, true);
            var klon = SnapshotHelper.CreateOdtFromSnapshot<ModelTemplate>(snap, null, true);
            EnterEditing();

            return klon;
        }

        /// <summary>
        /// Commits the edited model template through ReplaceModelTemplate with the lock's
        /// FeatureMap. Unlike the feature path, it has no per-child id or position reconciliation.
        /// Unlike the trait path, it assigns no temporary parent.
        /// </summary>
        internal override ModelTemplate FinishEditModelTemplate(ModelTemplateWrapperLock aLock)
        {
            if (aLock != mCurrentLockWrapper)
                throw new ArgumentException("Lock argument is not trait manager's current lock!");

            MacroOrderManager.DoOccluded(() =>
            {
                try
                {
                    aLock.SwapIds();
                    // The replacement runs after SwapIds and before the locked template is
                    // disposed.
                    ReplaceModelTemplate(aLock.EditedObject, aLock.FeatureMap);

                    // kick out original model and insert shadow model
                    DebugUtils.DoGracefully(() => aLock.LockedObject.WrappedDispose());
                    // The copy takes the original's slot among its parent's children.
                    aLock.Parent.Children.Insert(aLock.ChildIndex, aLock.EditedObject);

                    // update sensitive model reference content
                    Custodians.Instance.ResolveSensitiveModelReferences(aLock.EditedObject);
                    // Constraint matching is requested once, after the template is in place.
                    ModelRepository.Instance.LazyMatchWithDependencyConstraints();
                }
                catch (Exception e)
                {
                    ApplicationManifest.FatalExit(e);
                }
            });            
            // The commit is reported outside the occluded block.
            LeaveEditing(true, aLock.EditedBusinessModel, aLock.LockedObject.Id);
            return aLock.EditedObject;
        }

        /// <summary>
        /// Cancels a model template edit: leaves editing without commit, disposes the clone and
        /// returns the untouched locked template.
        /// </summary>
        internal override ModelTemplate CancelEditModelTemplate(ModelTemplateWrapperLock aLock)
        {
            if (aLock != mCurrentLockWrapper)
                throw new ArgumentException("Lock argument is not trait manager's current lock!");

            LeaveEditing(false, aLock.EditedBusinessModel, aLock.LockedObject.Id);
            aLock.EditedObject.WrappedDispose();
            return aLock.LockedObject;
        }

        #endregion

        #endregion

        #region Private Methods & Properties

        #region Operations

        /// <summary>
        /// Creates a new override for a given trait value of a feature base. Immediately sets a value.
        /// </summary>
        /// <typeparam name="TValueType">Type of new override</typeparam>
        /// <param name="aModel">Model having a feature storage.</param>
        /// <param name="aFeatureTrait">Feature trait.</param>
        /// <param name="aValueCreator">Value initializer.</param>
        /// <returns>Initialized metadata.</returns>
        private TValueType OverrideTraitData<TValueType>(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, Func<BusinessModel, TValueType> aValueCreator)
        {
            // The feature-storage variant always checks the "Value" slot. It throws an
            // InvalidOperationException without a message when overriding is not allowed, and
            // otherwise returns whatever SetMetaData creates through aValueCreator.
            if (!Instance.IsOverridingAllowed(aModel, aFeatureTrait, "Value"))
                throw new InvalidOperationException();
            return SetMetaData(aModel, aFeatureTrait, aValueCreator);
        }

        /// <summary>
        /// Creates a new override for a given trait data of a trait override/override decorator. Immediately sets a value.
        /// </summary>
        /// <typeparam name="TValueType">Type of new override.</typeparam>
        /// <param name="aTraitOverride">Target description</param>
        /// <param name="aPropertyName">Target property name</param>
        /// <param name="aMetaDataType">Target description type</param>
        /// <param name="aValueCreator">Value initializer</param>
        /// <returns>Initialized metadata.</returns>
        private TValueType OverrideTraitData<TValueType>(TraitOverride aTraitOverride, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType, Func<BusinessModel, TValueType> aValueCreator)
        {
            // A sealed property throws here with the property and trait names in the message, so
            // callers must check overridability or handle the exception.
            if (!Instance.IsOverridingAllowed(aTraitOverride, aPropertyName))
                throw new InvalidOperationException($"Property {aPropertyName} of trait {aTraitOverride.DisplayName} is sealed!");
            return SetMetaData(aTraitOverride, aPropertyName, aMetaDataType, aValueCreator);
        }

        /// <summary>
        /// Retrieves a trait data override. Will create a new override if there is no where else to access the data.
        /// </summary>
        /// <typeparam name="TValueType">Type of new override.</typeparam>
        /// <param name="aTraitOverride">Target description</param>
        /// <param name="aPropertyName">Target property name</param>
        /// <param name="aMetaDataType">Target description type</param>
        /// <param name="aValueCreator">Value initializer</param>
        /// <returns>Initialized metadata.</returns>
        private TValueType GetOrOverrideTraitData<TValueType>(TraitOverride aTraitOverride, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType, Func<BusinessModel, TValueType> aValueCreator)
            where TValueType : class
        {
            // Works out where the property's current value comes from. A value owned by this trait
            // is returned as is; otherwise a new override is created. An inherited value on a
            // sealed property therefore throws from OverrideTraitData rather than being returned.
            var resolvedDescription = GetResolvedMetaDataOrigin<TValueType>(aTraitOverride, aPropertyName, aMetaDataType);
            var valueToSet = resolvedDescription.Value;

            if (!resolvedDescription.IsCurrentTraitOrigin)
                valueToSet = OverrideTraitData(aTraitOverride, aPropertyName, aMetaDataType, aValueCreator);
            return valueToSet;
        }

        /// <summary>
        /// Wraps creation in ModelGenerator.Make and runs aInitAction on the result. The
        /// hasOverriden flag records whether the creator ran. If it ran, initialization has already
        /// happened. If not, the existing value is initialized with the property's metadata entry
        /// as parent, so no new value receives the action twice.
        /// </summary>
        private TValueType GetOrOverrideTraitData<TValueType>(TraitOverride aTraitOverride, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType, Action<TValueType, BusinessModel> aInitAction)
            where TValueType : BaseModel, new()
        {
            bool hasOverriden = false;
            var resultValue = GetOrOverrideTraitData(aTraitOverride, aPropertyName, aMetaDataType, metaData =>
            {
                var metaDataObject = ModelGenerator.Make<TValueType>(metaData);
                aInitAction?.Invoke(metaDataObject, metaData);
                hasOverriden = true;
                return metaDataObject;
            });

            if (!hasOverriden)
                aInitAction?.Invoke(resultValue, aTraitOverride.MetaDatas[aPropertyName]);

            return resultValue;
        }

        private TValueType GetOrOverrideTraitData<TValueType>(TraitOverride aTraitOverride, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
            where TValueType : BaseModel, new()
        {
            // The null is cast to the Action type so that this call selects the BaseModel overload
            // instead of the Func-based one.
            return GetOrOverrideTraitData<TValueType>(aTraitOverride, aPropertyName, aMetaDataType, (Action<TValueType, BusinessModel>)null);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Swap primary key.
        /// </summary>
        /// <param name="aOriginalModel"></param>
        /// <param name="aShadowModel"></param>
        internal static void SwapIds(BusinessModel aOriginalModel, BusinessModel aShadowModel)
        {
            // Trace with original 3 and shadow 7: the original first gets a fresh id, then the
            // shadow takes 3, then the original takes 7. The two models never hold the same id at
            // the same time during the exchange.
            var originalId = aOriginalModel.Id;
            var shadowId = aShadowModel.Id;

            aOriginalModel.Id = aOriginalModel.CreateNewId();
            aShadowModel.Id = originalId;
            aOriginalModel.Id = shadowId;
            
            // kick shadow model from the project partition
            var partitionModel = aOriginalModel.ProjectPartition.Model;
            // The partition step runs only when the original's partition reference resolves to a
            // model.
            if (partitionModel != null)
            {
                // By now the shadow holds the id the original had on entry, and that id is the key
                // removed from the partition.
                partitionModel.BusinessModels.Remove(aShadowModel.Id);
                // Both models are left with empty partition references after the removal.
                aShadowModel.ProjectPartition = new ModelReference<ProjPartitionModel>();
                aOriginalModel.ProjectPartition = new ModelReference<ProjPartitionModel>();
            }
        }

        /// <summary>
        /// Extract all contested instances from a given type.
        /// </summary>
        /// <typeparam name="T">Extraction type</typeparam>
        /// <param name="aTraitTemplate">Trait template to ignore.</param>
        /// <param name="aTraitTemplateType">Real type.</param>
        /// <returns>A collection of trait overrides.</returns>
        private IEnumerable<T> GetSiblingsCollection<T>(TraitTemplate aTraitTemplate, Type aTraitTemplateType)
            where T : TraitOverride
        {
            // The template type is reduced to its category type. If no category is found, Verify
            // reports it and the method falls through to an empty list.
            var i = GetTraitTemplateCategoryType(aTraitTemplateType);
            if (DebugUtils.Verify(i != null, "Trait template cannot be reduced to category! Inform KeLo!"))
            {
                var currentlyLockedModel = CurrentlyLockedModel;
                // While a trait template is locked, that exact instance is excluded by reference,
                // so it is not counted among its own siblings.
                if (currentlyLockedModel is TraitTemplate)
                    return ModelRepository.Instance.GetModels<T>(i, mdl => !ReferenceEquals(mdl, currentlyLockedModel));
                else
                    return ModelRepository.Instance.GetModels<T>(i);
            }

            // An empty list is the result whenever the category type could not be determined.
            return new List<T>();
        }

        /// <summary>
        /// Creates a new feature override referencing the given feature base.
        /// </summary>
        /// <param name="aBase">The feature base the override shall refer.</param>
        /// <param name="aNewLayer">The feature layer the override shall have.</param>
        /// <param name="aParent">The parent that owns the override.</param>
        /// <returns>The new override.</returns>
        private FeatureOverride CreateFeatureOverride(FeatureBase aBase, FeatureOverride.FeatureLayers aNewLayer, BusinessModel aParent)
        {
            // The base reference and the layer are each set in custodian mode, and
            // InheritFeatureTraits runs only after both are in place on the new override.
            var newOverride = ModelGenerator.Make<FeatureOverride>(aParent);
            newOverride.DoInCustodianMode(feature => feature.BaseFeature = new ModelReference<FeatureBase>(aBase));
            newOverride.DoInCustodianMode(feature => feature.FeatureLayer = aNewLayer);
            InheritFeatureTraits(newOverride);
            return newOverride;
        }

        /// <summary>
        /// Sync the overview of traits to the data template.
        /// </summary>
        /// <param name="aStorage"></param>
        private bool SyncToCmtData(FeatureStorage aStorage)
        {
            if (!LockManager.Instance.IsAcquired(aStorage)) // don't synchronize outside of non obvious editings/will destroy any lock later on!
                return false;

            var result = false;
            MacroOrderManager.DoOccluded(() =>
            {
                var originTemplate = aStorage.OriginTemplate.Model;
                // A non-zero template id whose model does not resolve means the referenced
                // template is gone. The model is then switched to no template, which counts as a
                // change. A zero id with no model changes nothing and returns false.
                if (aStorage.OriginTemplate.Id != 0 && originTemplate == null)
                {
                    // never return null when a template has been specified and set model back to local
                    TraitManager.Instance.SwitchModelTemplate(null, ((IModelWithFeatureStorage)aStorage.Parent));
                    result = true;
                }
                else if (originTemplate != null)
                {
                    // With a resolved template, the value overrides are fixed, and their result
                    // decides whether a change is reported.
                    result = FixValueOverrides(aStorage);
                }
            });
            // A history entry is added only when a change was made, after the occluded block, with
            // the storage's parent passed as both models.
            if (result)
                ChangeTrackingManager.AddHistoryEntry(new History.Entry(-1, History.Entry.ActionTypes.Modified, aStorage.Parent, aStorage.Parent));
            return result;
        }

        private bool CheckAndFixTraitOverride(TraitOverride aTraitOverride)
        {
            // The result comes from EnsureTraitConstraints alone.
            var result = EnsureTraitConstraints(aTraitOverride, null, null, false);
            ValidateTrait(aTraitOverride, false, false).Where(error => error.IsFatal);
            return result;
        }

        private ModelDependencyConstraintViolationInfo.ViolationTypes GetModelDependencyConstraintViolations(BusinessModel aParent, string aParentPropertyName, ModelDependency aModelDependency, BaseModel aCandidateModel)
        {
            // Each of the three constraint attributes is checked independently and adds its own
            // flag. A candidate failing both the model type and the mime type checks yields
            // ModelType | AssetMimeType; passing all three yields None.
            var result = ModelDependencyConstraintViolationInfo.ViolationTypes.None;

            if (!ModelDependencyCustodian.DoesModelFitAttributeConstraints(aParent, aParentPropertyName, aModelDependency, aCandidateModel, sModelTypeConstraintAttribute))
                result |= ModelDependencyConstraintViolationInfo.ViolationTypes.ModelType;

            if (!ModelDependencyCustodian.DoesModelFitAttributeConstraints(aParent, aParentPropertyName, aModelDependency, aCandidateModel, sAssetMimeTypeConstraintAttribute))
                result |= ModelDependencyConstraintViolationInfo.ViolationTypes.AssetMimeType;

            if (!ModelDependencyCustodian.DoesModelFitAttributeConstraints(aParent, aParentPropertyName, aModelDependency, aCandidateModel, sModelTemplateConstraintAttribute))
                result |= ModelDependencyConstraintViolationInfo.ViolationTypes.ModelTemplate;

            return result;
        }

        /// <summary>
        /// Whether we use a trait template or override its value.
        /// </summary>
        private bool IsTraitTemplatesValue(TraitBase aTraitObject, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
        {
            // True only for a TraitTemplate in the Value slot.
            return aTraitObject is TraitTemplate && aMetaDataType == TraitOverrideMetaData.MetaDataTypes.Value;
        }

        /// <summary>
        /// Hard-coded path for renaming trait templates.
        /// </summary>
        private bool IsTraitTemplatesPropertyValue(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
        {
            // Narrows the template-value case to the "TechnicalName" property.
            return IsTraitTemplatesValue(aTraitObject, aMetaDataType) && aPropertyName == "TechnicalName";
        }

        /// <summary>
        /// Whether we use a decorator exclusively or by type.
        /// </summary>
        /// <param name="aTraitObject">Target decorator instance.</param>
        /// <param name="aMetaDataTypes">Target meta data slot.</param>
        /// <returns>Whether this decorator uses exclusive instance handling.</returns>
        private bool IsTraitOverrideDecoratorsValue(TraitBase aTraitObject, TraitOverrideMetaData.MetaDataTypes aMetaDataTypes)
        {
            // True only for a TraitOverrideDecorator in the Value slot.
            return aTraitObject is TraitOverrideDecorator && aMetaDataTypes == TraitOverrideMetaData.MetaDataTypes.Value;
        }

        private bool IsTraitOverrideDecoratorsPropertyValue(TraitBase aTraitObject, string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
        {
            // Narrows the decorator-value case to the property named "Value".
            return IsTraitOverrideDecoratorsValue(aTraitObject, aMetaDataType) && aPropertyName == "Value";
        }

        private bool ContainsOverride(TraitBase aTraitObject, TraitOverrideMetaData aMetaData, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
        {
            // The result depends only on whether the metadata dictionary holds an entry for the
            // slot type.
            return aMetaData.MetaData.ContainsKey(aMetaDataType);
        }

        /// <summary>
        /// Convert a sealed trait into a overrideable slot.
        /// </summary>
        /// <param name="aTraitOverride">Target trait which will be transformed.</param>
        /// <param name="aPropertyName">Slot name.</param>
        private void ForcedMakeTraitDataValueOverrideable(TraitOverride aTraitOverride, string aPropertyName)
        {
            // The Overrideability slot is resolved first, to check that the seal comes from an
            // ancestor and is actually in effect.
            var metaDataOverrideability = GetResolvedMetaDataOrigin<bool>(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Overrideability);

            // Reported through DebugUtils.Fail when this trait itself owns the overrideability
            // setting.
            if (metaDataOverrideability.IsCurrentTraitOrigin)
                DebugUtils.Fail("Trying to force overrideability of a trait where a release can/should be used!");
            // Reported through DebugUtils.Fail when the resolved value says the slot is already
            // overrideable.
            if (metaDataOverrideability.Value)
                DebugUtils.Fail("Trying to force overrideability of a trait which has not been sealed!");

            // Overrideability is written as true on this trait inside a wrapping order
            // transaction, under the release-seal caption.
            TraitManagerWrappingOrderTransaction.Do(aTraitOverride, "Elravo.ModelsEx.Orders.ModelCustomization.ReleaseSealTraitValue.Caption", () =>
            {
                SetMetaData(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Overrideability, true);
            });
        }

        /// <summary>
        /// Sets a localized text override for a feature trait. Nothing happens when the resolved
        /// text already equals aValue, so no transaction or override is created for an unchanged
        /// value. An empty order id falls back to the override-value caption.
        /// </summary>
        private void SetTextTraitValue(IModelWithFeatureStorage aModel, ModelReference<TraitOverride> aFeatureTrait, string aValue, string aOrderLId, Action<ElravoMultiLanguageText> aTextAction)
        {
            var resolvedTextValue = GetResolvedMetaDataOrigin<ElravoMultiLanguageText>(aModel, aFeatureTrait);
            if (LocalizationHelper.Instance.GetText(resolvedTextValue.Value) == aValue)
                return;

            var actualOrderLid = string.IsNullOrEmpty(aOrderLId) ? "Elravo.ModelsEx.Orders.ModelCustomization.OverrideTraitValue.Caption" : aOrderLId;

            // While custodians are disabled or loading, the override is applied directly.
            // Otherwise it is wrapped in an order transaction on the model.
            if (Custodians.Instance.GlobalMode == CustodianModes.Disabled || Custodians.Instance.InLoading)
            {
                GetOrOverrideTraitDataValue<ElravoMultiLanguageText>(aModel, aFeatureTrait, (newMdl, metaDataParent) => aTextAction(newMdl));
            }
            else
            {
                TraitManagerWrappingOrderTransaction.Do(((BusinessModel)aModel), actualOrderLid, () =>
                {
                    GetOrOverrideTraitDataValue<ElravoMultiLanguageText>(aModel, aFeatureTrait, (newMdl, metaDataParent) => aTextAction(newMdl));
                });
            }
        }

        /// <summary>
        /// Same flow as the feature-storage variant, but for a named property of a trait override.
        /// </summary>
        private void SetTextTraitValue(TraitOverride aTraitOverride, string aPropertyName, string aValue, string aOrderLId, Action<ElravoMultiLanguageText> aTextAction)
        {
            // Returns silently when the base trait does not resolve, so no override is created for
            // a detached trait.
            if (aTraitOverride.BaseTrait.Model == null)
                return;

            var resolvedTextValue = GetResolvedMetaDataOrigin<ElravoMultiLanguageText>(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.Value);
            if (LocalizationHelper.Instance.GetText(resolvedTextValue.Value) == aValue)
                return;

            var actualOrderLid = string.IsNullOrEmpty(aOrderLId) ? "Elravo.ModelsEx.Orders.ModelCustomization.OverrideTraitValue.Caption" : aOrderLId;

            if (Custodians.Instance.GlobalMode == CustodianModes.Disabled || Custodians.Instance.InLoading)
            {
                GetOrOverrideTraitDataValue<ElravoMultiLanguageText>(aTraitOverride, aPropertyName, (newMdl, metaDataParent) => aTextAction(newMdl), false);
            }
            else
            {
                TraitManagerWrappingOrderTransaction.Do(((BusinessModel)aTraitOverride), actualOrderLid, () =>
                {
                    GetOrOverrideTraitDataValue<ElravoMultiLanguageText>(aTraitOverride, aPropertyName, (newMdl, metaDataParent) => aTextAction(newMdl), false);
                });
            }
        }

        /// <summary>
        /// Marks the item's display name as edited by setting the state through its ICDiagramItem
        /// view.
        /// </summary>
        private void SetHasBeenEdited(IDiagramItem aDiagramItem)
        {
            ((ICDiagramItem)aDiagramItem).DisplayNameEditState = CDiagramItem.DisplayNameEditStates.HasBeenEdited;
        }

        /// <summary>
        /// Initializes a trait newly added to a feature blueprint from its base trait. Display and
        /// technical names are made unique among the blueprint's traits. Enum traits also get an
        /// overridden definition slot when overriding "Definition" is allowed.
        /// </summary>
        private void InitFeatureTrait(TraitOverride aTraitOverride)
        {
            TraitOverride origin = (TraitOverride)aTraitOverride.BaseTrait.Model;
            TraitValue value = GetOriginTraitValue(aTraitOverride);

            // The display name is localized only when the base is not a TraitTemplate, and is then
            // made unique against the parent's traits.
            string configuredName = origin.DisplayName;
            FeatureBlueprint parent = ((FeatureBlueprint)aTraitOverride.Parent);

            // Resolve display name
            if (!(origin is TraitTemplate))
                configuredName = RootModel.Instance.TextRepository.LocalizeString(configuredName);

            // Resolve unique display name.
            configuredName = CustodianHelpers.GenerateUniqueName(configuredName, aTraitOverride, parent.Traits,
                m => m.DisplayName, true);

            aTraitOverride.DisplayName = configuredName;

            // Resolve technical name.
            string configuredTechnicalName = origin.TechnicalName;
            // The technical name is made unique among the parent's traits but is never localized.
            configuredTechnicalName = CustodianHelpers.GenerateUniqueName(configuredTechnicalName, aTraitOverride, parent.Traits,
                m => m.TechnicalName, true);
            aTraitOverride.TechnicalName = configuredTechnicalName;

            // Declare enum definition overrideable.
            if (value is EnumTraitValue && IsOverridingAllowed(aTraitOverride, "Definition"))
                GetOrOverrideTraitDataValue<EnumTraitValueDefinition>(aTraitOverride, "Definition", (filter, metaDataParent) => { }, true);
        }
        #endregion

        #endregion
    }
}
