/*
 * Creates and maintains the traits of features, model templates and trait templates. It builds
 * default number, enum and text traits and places them on a grid sized by their basic trait. It
 * also opens and closes an edit session on a macro order context; EnterEditing must come before
 * LeaveEditing, and both share mCurrentEditModeSideStack with mCurrentLockWrapper. Validation runs
 * the validators that a trait's metadata lists for each property. Constraint enforcement keeps
 * localization flags and enum values in line with their texts and definitions. The sync helpers
 * carry a replaced feature or template down through the overrides that reference it and reuse
 * existing trait instances where the trait map allows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Elravo.ElravoDbSchemaModel.Schema;
using ZenreLio.Schema;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Generation;
using Elravo.ModelFramework.Locking;
using Elravo.ModelFramework.Localization;
using Elravo.ModelFramework.MacroOrder;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.PublicApiTypes;
using Elravo.ResourceManagement;
using Elravo.Tools.StaticUtils;
using Elravo.Umbrella.DataExchange;
using Elravo.Umbrella.DataExchange.XmlExchange;
using ZalreZo;
using ZalreZo.Bootstrapping;
using ZalreZo.Manifests;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Behaviors.ScrollToCenter;
using Elravo.Wpf.Framework.Commands;

namespace ZenreLio.General.ModelCustomization.Tools
{
    public sealed partial class TraitManagerImpl : TraitManager
    {
        #region predefined traits
        /// <summary>
        /// Places the new trait at the grid cell (x, y) using the basic trait's resolved GridWidth
        /// and GridHeight, shifted down by aAbsOffsetY. For example, x=2, y=1, a 100×30 grid and an
        /// offset of 50 give the point (200, 80). It then sets the display name from the
        /// application text repository and stores aTechnicalName as a data value override on the
        /// new trait.
        /// </summary>
        private TraitOverride CreateDefaultTrait(FeatureBlueprint aFeature, TraitOverride aBasicTrait, int x,
            int y,
            int aAbsOffsetY,
            string aLId, string aTechnicalName)
        {
            var gridWidth = GetResolvedMetaData<int>(aBasicTrait, "GridWidth", TraitOverrideMetaData.MetaDataTypes.Value);
            var gridHeight = GetResolvedMetaData<int>(aBasicTrait, "GridHeight", TraitOverrideMetaData.MetaDataTypes.Value);
            var trait = CreateFeatureTrait(aFeature, aBasicTrait, new Point(x * gridWidth, aAbsOffsetY + y * gridHeight));
            trait.DisplayName = GetApplicationLocalizedString(aLId);
            OverrideTraitDataValue(trait, "TechnicalName", aTechnicalName, false);

            return trait;
        }

        private TraitOverride CreateDefaultNumberTrait(FeatureBlueprint aFeature, int x, int y,
            int aAbsOffsetY,
            string aLId, string aTechnicalName)
        {
            // Number traits always derive from the repository's basic number trait, so callers
            // only supply placement and names.
            var basicTrait = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds.sNumberBasicTraitId);
            return CreateDefaultTrait(aFeature, basicTrait, x, y, aAbsOffsetY, aLId, aTechnicalName);
        }

        /// <summary>
        /// Builds an enum trait from the basic enum trait and adds one definition entry per display
        /// name, in the order they are enumerated. Each entry's Value and SortIndex both equal its
        /// position, so ["Low", "High"] gives Low = 0/0 and High = 1/1. An empty sequence leaves
        /// the definition with no new entries.
        /// </summary>
        private TraitOverride CreateDefaultEnumTrait(FeatureBlueprint aFeature, int x, int y,
            int aAbsOffsetY,
            String aLId, String aTechnicalName, IEnumerable<string> aEnumDisplayNames, bool aIsLocalized = true)
        {
            var basicTrait = ModelRepository.Instance.GetModel<TraitOverride>(BasicTraitIds.sEnumBasicTraitId);
            var trait = CreateDefaultTrait(aFeature, basicTrait, x, y, aAbsOffsetY, aLId, aTechnicalName);

            OverrideTraitDataValue(trait, "IsLocalized", aIsLocalized,
                false);

            // The Definition is resolved from the new trait's metadata, and the entries below are
            // added to that definition object.
            var definition = GetResolvedMetaData<EnumTraitValueDefinition>(trait,
                "Definition", TraitOverrideMetaData.MetaDataTypes.Value);

            var counter = 0;
            foreach (var enumDisplayName in aEnumDisplayNames)
            {
                var name = enumDisplayName;

                // The lambda captures this per-iteration copy, so it does not see the later
                // increment of counter.
                var localCounter = counter;
                // The first callback fills in Value and SortIndex. The second adds the activated
                // entry to the definition's Entries in custodian mode.
                var entry = ModelGenerator.MakeAndActivate<EnumTraitValueEntry>(definition, entry_ =>
                {
                    entry_.Value = localCounter;
                    entry_.SortIndex = localCounter;
                }, entry2 => definition.DoInCustodianMode(mdl => mdl.Entries.Add(entry2)));
                entry.DisplayName = name;
                // The technical name is derived from the display name, so two display names that
                // map to the same identifier give two entries with equal technical names.
                entry.TechnicalName = CustodianHelpers.MakeValidTechnicalIdentifierFromDisplayName(name);

                counter++;
            }

            return trait;
        }

        /// <summary>
        /// Unlike the number and enum variants, the caller supplies the basic trait here, so the
        /// same helper can serve any basic trait of the text kind.
        /// </summary>
        private TraitOverride CreateDefaultTextTrait(FeatureBlueprint aFeature, TraitOverride aBasicTrait, int x, int y,
            int aAbsOffsetY,
            String aLId, String aTechnicalName, bool aIsLocalized = true)
        {
            var trait = CreateDefaultTrait(aFeature, aBasicTrait, x, y, aAbsOffsetY, aLId, aTechnicalName);
            OverrideTraitDataValue(trait, "IsLocalized", aIsLocalized, false);

            return trait;
        }

        private string GetApplicationLocalizedString(string aLId)
        {
            // Looks up the text id without applying format arguments, so placeholders in the text
            // are returned unchanged.
            return
                ApplicationManifest.Instance.TextRepository.LocalizeStringNoFormat(aLId);
        }
        #endregion
        #region predefined features
        private void EnterEditing()
        {
            // Each edit session gets a fresh side stack, which becomes the active macro order
            // context. Macro orders recorded during editing therefore go to this stack until
            // LeaveEditing pops it.
            mCurrentEditModeSideStack = new EditModeSideStack();
            MacroOrderManager.PushMacroOrderContext(mCurrentEditModeSideStack);
        }

        /// <summary>
        /// Needs mCurrentLockWrapper and mCurrentEditModeSideStack to be set, as after
        /// EnterEditing, because both are dereferenced before any check. It clears both fields.
        /// Only when aFinished is true does it reset order state and record the edit in the project
        /// history.
        /// </summary>
        private void LeaveEditing(bool aFinished, BusinessModel aEditedObject, ulong aLockedObjectId)
        {
            // Read before the wrapper reference is dropped on the next line.
            var isDirty = mCurrentLockWrapper.ProjectHadChanges;
            mCurrentLockWrapper = null;

            // Taken before the stack is popped and disposed, since the stack cannot be asked
            // afterwards.
            var hasHistoryEntries = mCurrentEditModeSideStack.CanUndoStep;
            // A forced pop removes this session's context even if it is not cleanly on top.
            MacroOrderManager.ForcedPopMacroOrderContext(mCurrentEditModeSideStack);
            mCurrentEditModeSideStack.Dispose();
            mCurrentEditModeSideStack = null;

            if (aFinished)
            {
                // cleanup silently
                OrderManager.Instance.Reset();
                Elravo.Wpf.Framework.Commands.Clipboard.Instance.ClearPrivateData();

                // make sure we are not at the checkpoint if there are changes in the project and the user can undo
                // after the grid windows was closed
                if (isDirty || hasHistoryEntries)
                {
                    // Marks the project as changed, so that changes made during the session remain
                    // flagged after the order manager reset above.
                    OrderManager.Instance.IsNotAtCheckPointOverride = true;
                }

                // add a history entry, to indicate that a component has been changed
                if (hasHistoryEntries)
                {
                    // The edited object is passed as both the changed model and the entry's
                    // target, so the history shows a single property-value change for it.
                    ChangeTrackingManager.AddHistoryEntry(new ChangeTrackingManager.History.Entry(
                        -1,
                        ChangeTrackingManager.History.Entry.ActionTypes.ChangePropertyValue,
                        aEditedObject,
                        aEditedObject));
                }
            }
        }

        private static void HandleSideEffectsOnProject()
        {
            // Sets the same not-at-checkpoint flag that LeaveEditing sets, so side effects made
            // outside an edit session still mark the project as changed.
            OrderManager.Instance.IsNotAtCheckPointOverride = true;
        }
        #endregion

        #region validation and checks
        /// <summary>
        /// Validates one property of a trait and returns the non-null results. The validators come
        /// from the property's ValidatorTypes metadata; when there is none, the list is empty. A
        /// fatal result is thrown as a TraitValidationException only if aThrowingOnFatals is set
        /// and no custodian mode is active. Otherwise every result, fatal or not, is collected.
        /// </summary>
        private List<TraitValidationResult> ValidateTrait(TraitOverride aTraitOverride, string aPropertyName,
            bool aCheckDependencies, bool aThrowingOnFatals)
        {
            var result = new List<TraitValidationResult>();
            // A non-basic trait without a parent is logged and skipped, and the caller gets an
            // empty list instead of an exception.
            if (aTraitOverride.TraitLayer != TraitOverride.TraitLayers.BasicTrait
                && aTraitOverride.Parent == null)
            {
                ApplicationManifest.GetLogger().Error(
                    "Non-basic trait override {0} has no parent but it tried to be validated," +
                    " please check for a dead view model!", aTraitOverride.Id);
                return result;
            }

            var traitLayer = GetTraitLayer(aTraitOverride);
            // Basic traits and any layer ordered before them are not validated at all.
            if (traitLayer <= TraitOverride.TraitLayers.BasicTrait)
            {
                // no checks for basic trait, as we have some special cases concerning overriden data values
                return result;
            }

            var validatorTypes = GetResolvedMetaData<List<TypeInfo>>(aTraitOverride, aPropertyName, TraitOverrideMetaData.MetaDataTypes.ValidatorTypes);
            if (validatorTypes != null)
            {
                var validators = GetFinalValidators(validatorTypes);
                var isTemplateOverride = aTraitOverride is TraitTemplate;
                foreach (var validator in validators)
                {
                    // For trait templates, validators whose property is in
                    // sTraitTemplateSkippedProperties are skipped entirely.
                    if (isTemplateOverride && sTraitTemplateSkippedProperties.Contains(validator.PropertyToValidate))
                    {
                        // we have to skip some validators for template overrides, because we are tool negative changing
                        // previously present property settings (but TemplateTraitOverride is not everytime existing...)
                        continue;
                    }
                    // A validator that lacks the information it needs on this trait is skipped
                    // rather than reported as a failure.
                    if (!validator.HasNecessaryInformation(aTraitOverride, false))
                    {
                        continue;
                    }

                    var validationResult = validator.Validate(aTraitOverride);
                    if (validationResult != null)
                    {
                        // Inside custodian mode, fatal results are only collected and never
                        // thrown, whatever aThrowingOnFatals says.
                        if (validationResult.IsFatal && aThrowingOnFatals && Custodians.Instance.Mode == CustodianModes.None)
                        {
                            throw new TraitValidationException(validationResult);
                        }

                        result.Add(validationResult);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Validates every property of a ready trait, or only the properties in sValuePropList when
        /// aValueOverrideOnly is set, and concatenates the per-property results in property order.
        /// If the trait is not ready, DebugUtils.Verify reports it and the result is an empty list.
        /// </summary>
        private List<TraitValidationResult> ValidateTrait(TraitOverride aTraitOverride, bool aThrowingOnFatals, bool aValueOverrideOnly = false)
        {
            if (!DebugUtils.Verify(IsTraitReady(aTraitOverride), "Trying to work non-ready trait!"))
            {
                return new List<TraitValidationResult>();
            }

            var result = new List<TraitValidationResult>();
            var properties = aValueOverrideOnly ? sValuePropList : GetTraitPropertyNames(aTraitOverride);
            // validate every property
            foreach (var trait in properties)
            {
                // Dependency checking is passed as false for each property.
                result.AddRange(ValidateTrait(aTraitOverride, trait, false, aThrowingOnFatals));
            }

            return result;
        }
        #endregion

        #region constraints
        private bool EnsureNumberTraitConstraints(TraitOverride aTraitOverride, IModelWithFeatureStorage aModel, object aValueOverride, string aPropertyName, bool aSimulate)
        {
            // currently nothing to do for number traits

            return false;
        }

        /// <summary>
        /// Only Value and IsLocalized changes are handled. The trait's resolved IsLocalized flag is
        /// compared with the flag of its multi-language value text. When they differ, the text's
        /// flag is set through custodians, unless aSimulate is set. The return value is true
        /// whenever a change is needed, even in simulate mode, so callers can ask first and apply
        /// later.
        /// </summary>
        private bool EnsureTextTraitConstraints(TraitOverride aTraitOverride, IModelWithFeatureStorage aModel, object aValueOverride, string aPropertyName, bool aSimulate)
        {
            var change = false;

            if (aPropertyName == "Value" || aPropertyName == "IsLocalized")
            {
                var isLocalized = GetResolvedMetaData<bool>(aTraitOverride, "IsLocalized", TraitOverrideMetaData.MetaDataTypes.Value);

                var elravoLocText = aValueOverride as ElravoMultiLanguageText;
                if (elravoLocText == null)
                {
                    // if one changed the Value, aValueOverride would be an ElravoMultiLanguageText,
                    // BUT if one changed the IsLocalized field on a trait which has some overriden metadata Value,
                    // the aValueOverride parameter would be null (explanation in TraitManagerImpl.ELXTraitOverride.cs/PostProcessTraitOverrideInProject),
                    // so we have to check this.
                    var metaDataOrigin = GetResolvedMetaDataOrigin<ElravoMultiLanguageText>(aTraitOverride, "Value", TraitOverrideMetaData.MetaDataTypes.Value);
                    // The stored Value text is used only when it is held on this trait itself. An
                    // inherited text from a base trait is left alone, and the method then reports
                    // no change.
                    if (metaDataOrigin.IsCurrentTraitOrigin)
                    {
                        elravoLocText = metaDataOrigin.Value;
                    }
                }

                if (elravoLocText != null)
                {
                    var realIsLocalized = LocalizationHelper.Instance.GetIsLocalized(elravoLocText);
                    if (realIsLocalized != isLocalized)
                    {
                        if (!aSimulate)
                        {
                            LocalizationHelper.Instance.SetIsLocalizedWithCustodians(elravoLocText, isLocalized);
                        }

                        change = true;
                    }
                }
            }

            return change;
        }

        /// <summary>
        /// Keeps an enum trait's value and definition in line. For a Definition change, it takes
        /// the current value index and resets the value if no definition entry has that
        /// InternalIndex. For an IsLocalized change, it aligns every entry's DisplayName text with
        /// the trait's flag. Like the text variant, it reports a needed change even when aSimulate
        /// prevents applying it.
        /// </summary>
        private bool EnsureEnumTraitConstraints(TraitOverride aTraitOverride, IModelWithFeatureStorage aModel, object aValueOverride, string aPropertyName, bool aSimulate)
        {
            var change = false;

            if (aPropertyName == "Definition")
            {
                // the user has changed the definition, so be sure to keep the consistency
                // of this resource, values and definitions have to be "aligned"
                var currValueInternalIndex = 0;
                // Only a boxed int counts as a value here. Null or any other type falls back to
                // the Value metadata stored on this trait.
                if (aValueOverride is int)
                {
                    currValueInternalIndex = (int)aValueOverride;
                }
                else
                {
                    // the definition has to be changed because the value has been changed...
                    // therefore but we get the origin metadata data value from the Value property instead.
                    var metaDataOriginValue = GetResolvedMetaDataOrigin<int>(aTraitOverride, "Value", TraitOverrideMetaData.MetaDataTypes.Value);
                    if (metaDataOriginValue.IsCurrentTraitOrigin)
                    {
                        currValueInternalIndex = metaDataOriginValue.Value;
                    }
                    else
                    {
                        // If the Value is inherited rather than stored on this trait, there is
                        // nothing to realign here.
                        return false;
                    }
                }

                var definition = GetResolvedMetaData<EnumTraitValueDefinition>(aTraitOverride, "Definition", TraitOverrideMetaData.MetaDataTypes.Value);
                // For example, if the definition's entries have InternalIndex 0 and 1 and the
                // current value is 2, no entry matches, so the value is reset.
                if (!definition.Entries.Any(entry => entry.InternalIndex == currValueInternalIndex))
                {
                    if (!aSimulate)
                    {
                        // the definition has changed and the value has been deleted
                        // so set it to our default value, we don't know what else we could do
                        if (aModel != null)
                        {
                            // With an instance model, its stored property metadata for this trait
                            // is cleared. Without a model, the trait's own Value metadata is
                            // cleared, so the value falls back to what is inherited.
                            ClearPropertyMetaData(aModel, new ModelReference<TraitOverride>(aTraitOverride));
                        }
                        else
                        {
                            ClearPropertyMetaData(aTraitOverride, "Value", TraitOverrideMetaData.MetaDataTypes.Value);
                        }
                    }

                    change = true;
                }
            }
            else if (aPropertyName == "IsLocalized")
            {
                // the enum has been changed to non-localized (or localized) so set all enums entries in the definition
                // to non-localized (or localized)
                // (we have to make sure consistency for this resource, that says enum definition entries have to be "aligned")
                var isLocalized = GetResolvedMetaData<bool>(aTraitOverride, "IsLocalized", TraitOverrideMetaData.MetaDataTypes.Value);
                var definitionOrigin = GetResolvedMetaDataOrigin<EnumTraitValueDefinition>(aTraitOverride, "Definition", TraitOverrideMetaData.MetaDataTypes.Value);
                // Only a definition held on this trait is realigned. Entries of an inherited
                // definition are left unchanged.
                if (definitionOrigin.IsCurrentTraitOrigin)
                {
                    var definition = definitionOrigin.Value;
                    foreach (var entry in definition.Entries)
                    {
                        // The cast assumes that an entry's DisplayName multi-language text
                        // supports custodian-based changes, as SetIsLocalizedWithCustodians
                        // requires.
                        var elravoLocText = (ICustodianMultiLanguageText)LocalizationHelper.Instance.GetMultiLanguageText(entry, "DisplayName");
                        var realIsLocalized = LocalizationHelper.Instance.GetIsLocalized(elravoLocText);
                        if (realIsLocalized != isLocalized)
                        {
                            if (!aSimulate)
                            {
                                LocalizationHelper.Instance.SetIsLocalizedWithCustodians(elravoLocText, isLocalized);
                            }

                            change = true;
                        }
                    }
                }
            }

            return change;
        }

        private bool EnsureTraitConstraints(TraitOverride aTraitOverride, IModelWithFeatureStorage aModel, object aValueOverride, string aPropertyName, bool aSimulate)
        {
            var change = false;

            // Dispatches on the trait value of the trait's origin. Kinds other than number, text
            // and enum fall through and report no change.
            var traitValue = GetOriginTraitValue(aTraitOverride);
            if (traitValue.Id == NumberTraitValue.sId)
            {
                if (EnsureNumberTraitConstraints(aTraitOverride, aModel, aValueOverride, aPropertyName, aSimulate)) change = true;
            }
            else if (traitValue.Id == TextTraitValue.sId)
            {
                if (EnsureTextTraitConstraints(aTraitOverride, aModel, aValueOverride, aPropertyName, aSimulate)) change = true;
            }
            else if (traitValue.Id == EnumTraitValue.sId)
            {
                if (EnsureEnumTraitConstraints(aTraitOverride, aModel, aValueOverride, aPropertyName, aSimulate)) change = true;
            }

            return change;
        }

        /// <summary>
        /// Ensures consistency of the given trait in regards of its constraint setup (e.g. localized properties,...). Returns if the given trait has been changed.
        /// </summary>
        private bool EnsureTraitConstraints(TraitOverride aTraitOverride, IModelWithFeatureStorage aModel, object aValueOverride, bool aSimulate)
        {
            var change = false;

            // Runs the per-property check only for properties in sTraitPropertiesToEnsure that the
            // origin trait value's class schema actually declares. Because |= does not
            // short-circuit, every applicable property is checked even after one has reported a
            // change.
            var originTraitValue = GetOriginTraitValue(aTraitOverride);
            var traitValuePropertySchema = originTraitValue.GetClassSchema<ZenreLio.Schema.ClassSchema>().PropertyDict;
            for (var i = 0; i < sTraitPropertiesToEnsure.Length; ++i)
            {
                var property = sTraitPropertiesToEnsure[i];
                if (!traitValuePropertySchema.ContainsKey(property))
                {
                    continue;
                }

                change |= EnsureTraitConstraints(aTraitOverride, aModel, aValueOverride, property, aSimulate);
            }

            return change;
        }
        #endregion

        #region synchronization helpers
        // keep required data of TraitOverrides identically
        // 1. remove stale traits by TraitOverride Ids and keep required data
        // 2. insert new traits
        // 3. replace inherited traits
        private Dictionary<TraitOverride, TraitOverride> SyncTraitOverrides(FeatureBase aOldTraitOverrideContainer,
            FeatureBase aNewTraitContainer, Dictionary<TraitOverride, TraitOverride> aTraitMap)
        {
            // The returned map holds each reused old trait as both key and value. ReplaceFeature
            // passes this map down one level, so at the next level each synced trait is looked up
            // as its own key, and the child trait whose BaseTrait is that synced trait is the one
            // reused.
            var oldTraitToSyncTrait = new Dictionary<TraitOverride, TraitOverride>();
            // The old traits are copied before the collection is cleared, so they can still be
            // matched and reused, and whatever is left afterwards can be disposed.
            var freeForRemoval = new HashSet<TraitOverride>(aOldTraitOverrideContainer.Traits);
            // remove traits from old feature, which are not necassary anymore
            aOldTraitOverrideContainer.DoInCustodianMode(mdl => mdl.Traits.Clear());

            // add new Traits and remove outdated traits
            foreach (var newTrait in aNewTraitContainer.Traits)
            {
                TraitOverride lockedTraitOverride = null;
                TraitOverride addedTrait = null;
                // A new trait is matched to an existing one only if aTraitMap maps it to a locked
                // override. The matching old trait is then the one whose BaseTrait is that
                // override, and the first match wins.
                if (aTraitMap.TryGetValue(newTrait, out lockedTraitOverride))
                {
                    // retrieve same entity, if still present
                    addedTrait = freeForRemoval.Where(trait => trait.BaseTrait.Model == lockedTraitOverride).FirstOrDefault();
                }

                if (addedTrait == null)
                {
                    // With no reusable instance, a fresh override is created at the trait layer
                    // that corresponds to the container's feature layer, and it belongs to the
                    // container.
                    addedTrait = this.CreateTraitOverride(newTrait, MapFeatureLayerToTraitLayer(GetFeatureLayer(aOldTraitOverrideContainer)), aOldTraitOverrideContainer);
                }
                else
                {
                    freeForRemoval.Remove(addedTrait);
                    oldTraitToSyncTrait[addedTrait] = addedTrait;

                    // clear all messages for existing traits
                    ZalreZo.StaticUtils.DebugUtils.DoGracefully(() => addedTrait.PublicRaiseSafePropertyChanged(string.Empty));
                }

                // Traits are re-added in the order of the new container, so the old container ends
                // up in the new order.
                aOldTraitOverrideContainer.DoInCustodianMode(mdl => mdl.Traits.Add(addedTrait));
            }

            foreach (var trait in freeForRemoval)
            {
                // Old traits that no new trait took over are disposed after the list has been
                // rebuilt.
                trait.WrappedDispose();
            }

            CheckAndFixFeature(aOldTraitOverrideContainer);

            return oldTraitToSyncTrait;
        }

        /// <summary>
        /// This method is ment as a sanity check after any creation/syncing of features,
        /// its purpose is to make sure the features traits conform to all invariants that
        /// are supposed to hold at any time.
        ///
        /// For example it might be that a textTrait's IsLocalized-Field has been changed,
        /// but the other auxiliary Fields (Value's multi-language-string) are not
        /// updated, this is done here.
        /// </summary>
        /// <param name="aFeature">the feature to check</param>
        private bool CheckAndFixFeature(FeatureBase aFeature)
        {
            // This method is a very basic version of how to check for overall invariants on traits,
            // it's purpose is to run some checks spanning the overall trait, e.g. enum related checks.

            var change = false;
            foreach (var trait in aFeature.Traits)
            {
                // A null model and value override, with aSimulate off, make every constraint apply
                // directly to the trait's own metadata.
                change |= EnsureTraitConstraints(trait, null, null, false);
                // Validation runs with throwing disabled, so a fatal result here cannot interrupt
                // the fix-up loop.
                var currentValidationErrors = ValidateTrait(trait, false).Where(error => error.IsFatal);
            }

            return change;
        }

        private void ReplaceFeature(FeatureBase aNewFeature, Dictionary<TraitOverride, TraitOverride> aTraitMap)
        {
            // Fixes the new feature first, then rebuilds the traits of every feature override in
            // ModelTemplates that references it. It recurses through overrides of overrides. Only
            // overrides whose lock is held by LockManager are changed. References that no longer
            // resolve are reported by DebugUtils.Verify and skipped.
            CheckAndFixFeature(aNewFeature);

            // update all model template references
            var featureOverrideRefList = new List<UInt64>(ReferencingCacheManager.GetReferencingModelGuids(aNewFeature, ModelTemplates));
            foreach (var featureOverrideRef in featureOverrideRefList)
            {
                var featureOverride = ModelRepository.Instance.GetModel<FeatureOverride>(featureOverrideRef);
                if (!DebugUtils.Verify(featureOverride != null))
                {
                    // ignore
                    continue;
                }

                if (LockManager.Instance.IsAcquired(featureOverride))
                {
                    featureOverride.DoInCustodianMode(_mdl =>
                        {
                            var mappedTraits = SyncTraitOverrides(featureOverride, aNewFeature, aTraitMap);

                            // Recurses with the map just returned, so the next level reuses traits
                            // whose BaseTrait is one of the traits kept at this level.
                            ReplaceFeature(featureOverride, mappedTraits);
                        });
                }
            }
        }

        /// <summary>
        /// For each feature override of the new template that aFeatureMap pairs with an old
        /// override, swaps ids so the new objects take over the old ones' identities. Traits are
        /// paired by position, so the old override must list at least as many traits, in the same
        /// order.
        /// </summary>
        private void ReplaceModelTemplate(ModelTemplate aNewTemplate, Dictionary<FeatureOverride, FeatureOverride> aFeatureMap)
        {
            FeatureOverride oldFeatureOverride;
            foreach (var featureOverride in aNewTemplate.Features)
            {
                if (aFeatureMap.TryGetValue(featureOverride, out oldFeatureOverride))
                {
                    // retain Id of traits to be able to preserve construction after saving
                    var traitCounter = 0;
                    foreach (var trait in featureOverride.Traits)
                    {
                        var sibling = oldFeatureOverride.Traits[traitCounter];

                        SwapIds(sibling, trait);
                        ++traitCounter;
                    }

                    // retain id of feature to be able to preserve construction after saving
                    SwapIds(oldFeatureOverride, featureOverride);
                }
            }
        }

        private void ReplaceTraitTemplate(TraitOverride aNewTraitOverride)
        {
            // Fixes the new trait override, then walks every trait override in ModelTemplates that
            // references it. Each one recurses further only if its lock is held, but every
            // resolved reference gets a full property refresh.
            CheckAndFixTraitOverride(aNewTraitOverride);

            // update all traits pointing to current model template with new instance of model template
            var refList = new List<UInt64>(ReferencingCacheManager.GetReferencingModelGuids(aNewTraitOverride, ModelTemplates));
            foreach (var traitOverrideRef in refList)
            {
                var traitOverride = ModelRepository.Instance.GetModel<TraitOverride>(traitOverrideRef);
                if (!DebugUtils.Verify(traitOverride != null))
                {
                    // ignore
                    continue;
                }

                // Unlike ReplaceFeature, the lock check happens inside custodian mode, and the
                // refresh below runs even for overrides that are not locked.
                traitOverride.DoInCustodianMode(mdl =>
                {
                    if (LockManager.Instance.IsAcquired(traitOverride))
                    {
                        ReplaceTraitTemplate(traitOverride);
                    }

                    // clear all messages for existing traits
                    DebugUtils.DoGracefully(() => traitOverride.PublicRaiseSafePropertyChanged(string.Empty));
                });
            }
        }

        /// <summary>
        /// Removes value overrides that no longer fit the storage's origin template and disposes
        /// their values, then applies trait constraints to the remaining ones. It returns true if
        /// anything was removed or changed.
        /// </summary>
        private bool FixValueOverrides(FeatureStorage aModel)
        {
            var modelTemplateParent = aModel.OriginTemplate.Model;
            // Without an origin template, no value override can be valid, so all of them are
            // cleared and disposed. An already empty set reports no change.
            if (modelTemplateParent == null)
            {
                if (aModel.ValueOverrides.Count > 0)
                {
                    aModel.DoInCustodianMode(fs => fs.ValueOverrides.ClearAndDispose());
                    return true;
                }

                return false;
            }

            List<KeyValuePair<ModelReference<TraitOverride>, object>> invalidValueOverrideKeyList = null;
            foreach (var kvp in aModel.ValueOverrides)
            {
                var baseTrait = kvp.Key.Model;
                // An override whose trait reference no longer resolves is marked for removal.
                if (baseTrait == null)
                {
                    if (invalidValueOverrideKeyList == null)
                    {
                        invalidValueOverrideKeyList = new List<KeyValuePair<ModelReference<TraitOverride>, object>>();
                    }

                    invalidValueOverrideKeyList.Add(kvp);
                    continue;
                }

                var feature = baseTrait.Parent as FeatureBlueprint;
                // A trait whose parent is not a FeatureBlueprint is reported by Verify but kept.
                if (!DebugUtils.Verify(feature != null))
                {
                    // ignore
                    continue;
                }

                // For example, if the template's features are based on blueprints A and B and this
                // trait belongs to blueprint C, the override is removed.
                if (!modelTemplateParent.Features.Any(f => f.BaseFeature.Id == feature.Id))
                {
                    if (invalidValueOverrideKeyList == null)
                    {
                        invalidValueOverrideKeyList = new List<KeyValuePair<ModelReference<TraitOverride>, object>>();
                    }

                    invalidValueOverrideKeyList.Add(kvp);
                }
            }

            bool bChange = false;
            // Removal is deferred until after the scan, so ValueOverrides is not changed while it
            // is being enumerated.
            if (invalidValueOverrideKeyList != null)
            {
                foreach (var invalidKvp in invalidValueOverrideKeyList)
                {
                    var depreOverride = invalidKvp;

                    aModel.DoInCustodianMode(fs => fs.ValueOverrides.Remove(depreOverride.Key));

                    var disposable = invalidKvp.Value as IDisposable;
                    if (disposable != null)
                    {
                        disposable.WrappedDispose();
                    }
                }

                bChange = true;
            }

            var instance = (IModelWithFeatureStorage)aModel.Parent;
            // Constraint enforcement can clear overrides for this instance, for example a reset
            // enum value. So the keys are copied first, and TryGetValue skips any key that has
            // already been removed.
            var keys = aModel.ValueOverrides.Keys.ToList();

            object val;
            foreach (var key in keys)
            {
                if (aModel.ValueOverrides.TryGetValue(key, out val))
                {
                    bChange |= EnsureTraitConstraints(key.Model, instance, val, false);
                }
            }

            return bChange;
        }
        #endregion
        #region model template handling
        private void SetModelTemplate(ModelTemplate aTemplate, IModelWithFeatureStorage aModel)
        {
            // The template reference, the cached technical name and the override fix-up all run
            // within one custodian-mode call on the storage. A null template stores a reference to
            // nothing and an empty cached name, and FixValueOverrides then clears every value
            // override.
            aModel.FeatureStorage.DoInCustodianMode(storage =>
                {
                    aModel.FeatureStorage.OriginTemplate =
                    new ModelReference<ModelTemplate>(aTemplate);

                    // make sure, that we store the technical name to be able to load with movie renderer if necassary
                    aModel.FeatureStorage.CachedOriginTemplateTechnicalName =
                    aTemplate != null ? aModel.FeatureStorage.CachedOriginTemplateTechnicalName = aTemplate.TechnicalName : string.Empty;

                    FixValueOverrides(aModel.FeatureStorage);
                });
        }
        #endregion

        private void SealTraitPropertiesForFeatureTraitsAndTraitTemplates(TraitOverride aTraitOverride)
        {
            // Which data values are sealed depends on the origin trait value's kind and on whether
            // the base trait sits at the TraitTemplate layer.
            var valueOverride = GetOriginTraitValue(aTraitOverride);
            bool isTraitTemplate = GetTraitLayer(aTraitOverride.BaseTrait.Model) == TraitOverride.TraitLayers.TraitTemplate;
            if (isTraitTemplate)
            {
                // sealing restrictions for deriving classes of BooleanTraitValue
                if (valueOverride is BooleanTraitValue)
                {
                    // Under a trait template, DisplayAsCombobox is first forced to be overrideable
                    // and then sealed on this trait. No other kind is sealed in this branch.
                    ForcedMakeTraitDataValueOverrideable(aTraitOverride, "DisplayAsCombobox");
                    SealTraitDataValue(aTraitOverride, "DisplayAsCombobox");
                }
            }
            else
            {
                // sealing restrictions for deriving classes of BooleanTraitValue
                if (valueOverride is BooleanTraitValue)
                {
                    // The kind checks run in this order and stop at the first match, so a value
                    // matching several kinds is sealed only as the first one.
                    SealTraitDataValue(aTraitOverride, "DisplayAsCombobox");
                }
                // sealing restrictions for NumberBasicTrait and deriving classes
                else if (valueOverride is NumberTraitValue)
                {
                    SealTraitDataValue(aTraitOverride, "Precision");
                    SealTraitDataValue(aTraitOverride, "Unit");
                    // sealing restrictions for TextBasicTrait and deriving classes
                }
                else if (valueOverride is TextTraitValue)
                {
                    SealTraitDataValue(aTraitOverride, "IsLocalized");
                }
                // sealing restrictions for EnumBasicTrait and deriving classes
                else if (valueOverride is EnumTraitValue)
                {
                    SealTraitDataValue(aTraitOverride, "IsLocalized");
                    SealTraitDataValue(aTraitOverride, "Definition");
                }
                // sealing restrictions for ReferenceBasicTrait and deriving classes
                else if (valueOverride is ReferenceTraitValue)
                {
                }
            }
        }

        /// <summary>
        /// Applies the kind-specific sealing first, then also seals the naming properties, so a
        /// feature trait's name and technical name are sealed at this level.
        /// </summary>
        private void SealFeatureTraitProperties(TraitOverride aTraitOverride)
        {
            SealTraitPropertiesForFeatureTraitsAndTraitTemplates(aTraitOverride);

            // sealing rest
            SealTraitDataValue(aTraitOverride, "NameLocalizationMode");
            SealTraitDataValue(aTraitOverride, "LocalizedName");
            SealTraitDataValue(aTraitOverride, "TechnicalName");
        }
    }
}
