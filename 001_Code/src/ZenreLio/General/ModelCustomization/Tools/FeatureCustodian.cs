/*
 * Keeps feature folders, user folders and features consistent as the model is edited. When values
 * are set or elements are added, it cleans up feature display and technical names and makes them
 * unique, and it throws when an edited name is already taken. Before a feature or a non-empty user
 * subfolder is removed from a folder's Children, it asks the user for confirmation and cancels the
 * removal on No. The answer is stored under DeleteFeatureConfirmationResult in
 * StringPropertyCache, so one answer is reused for later removals. After a removal it deletes
 * trait positions and feature dependencies, unless the shared static IgnoreUnchaining or
 * IgnoreTraitUnchaining flags are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.ModelFramework.Utils;
using ZenreLio.General.ModelCustomization.Tools;
using Elravo.Wpf.Framework.Commands.Edit;

namespace ZenreLio.General.ModelCustomization.Tools
{
    #region usings

    using ZalreZo.Manifests;
    using Elravo.Wpf.Framework.Windows;

    #endregion

    [Custodian(typeof(FeaturesFolder))]
    [Custodian(typeof(FeaturesUserFolder))]
    [Custodian(typeof(FeatureBase))]
    public class FeatureCustodian : CustodianBase, ICustodianSettingValue, ICustodianAddElement, ICustodianRemovingElement, ICustodianRemoveElement, ICustodianCreateCandidate
    {
        /// <summary>
        /// Key into StringPropertyCache for the stored "True"/"False" answer to the delete prompt.
        /// While the entry is non-null, RemovingElement reuses it and shows no new dialog.
        /// </summary>
        public const string DeleteFeatureConfirmationResult = "DeleteFeatureConfirmationResult";

        /// <summary>
        /// Gets or sets a value indicating whether unchaining logic should be ignored.
        /// </summary>
        /// <value>
        /// <c>True</c> if ignore unchaining is true; otherwise, <c>false</c>.
        /// </value>
        public static bool IgnoreUnchaining { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether trait unchaining should be ignored.
        /// </summary>
        /// <value>
        /// <c>True</c> if ignore trait unchaining is true; otherwise, <c>false</c>.
        /// </value>
        public static bool IgnoreTraitUnchaining { get; set; }

        public FeatureCustodian()
        {
            // Only the default custodian mode is listed as a working mode; loading and cloning are
            // listed as skipped states for the base class.
            WorkingModes = new List<CustodianModes> { CustodianModes.Default };
            SkippedStates = new List<CustodianStates> { CustodianStates.Loading, CustodianStates.Cloning };
        }

        /// <summary>
        /// May rewrite aNewValue through the ref parameter before the value is stored, and throws
        /// if the resulting display or technical name is already used by another feature blueprint.
        /// </summary>
        public CustodianResult SettingValue<TValueType>(INotifyPropertyChanged aTargetObject, String aPropertyName, string aParentPropertyName, TValueType aOldValue, ref TValueType aNewValue, CustodianPropertyFlag aFlags)
        {
            // While a backup is being restored, the incoming value passes through unchanged, so
            // restored names are not rewritten.
            if (State == CustodianStates.RestoringBackup)
            {
                return CustodianResult.Ok;
            }

            FeatureBlueprint featureBlueprint = aTargetObject as FeatureBlueprint;
            if (featureBlueprint != null)
            {
                if (aPropertyName == "DisplayName")
                {
                    // A null or non-string new value is treated as an empty string before
                    // validation, and the validated string replaces the value being set.
                    var aNewValueString = CustodianHelpers.EnsureValidModelName(aNewValue as string ?? String.Empty, featureBlueprint, true);
                    aNewValue = (TValueType)(object)aNewValueString;

                    // Only when the display name is edited in RuntimeChange state is the technical
                    // name derived from it, made unique across all feature blueprints with "_" as
                    // separator. An empty derived identifier leaves the technical name untouched.
                    if (featureBlueprint.DisplayNameEditState == CDiagramItem.DisplayNameEditStates.RuntimeChange)
                    {
                        var validTechnicalName = CustodianHelpers.MakeValidTechnicalIdentifier(aNewValueString);
                        if (!String.IsNullOrEmpty(validTechnicalName))
                        {
                            featureBlueprint.TechnicalName = CustodianHelpers.GenerateUniqueName(validTechnicalName, featureBlueprint, ModelRepository.Instance.GetModels<FeatureBlueprint>(), m => m.TechnicalName, true, "_", String.Empty);
                        }
                    }

                    // Resetting the edit state means later display name edits will not derive a
                    // technical name again unless the state is set back to RuntimeChange.
                    featureBlueprint.DisplayNameEditState = CDiagramItem.DisplayNameEditStates.Default;

                    FeatureBlueprint lockedFeature = TraitManager.Instance.CurrentlyLockedModel as FeatureBlueprint;

                    // The edited feature, plus the currently locked feature if there is one, are
                    // the objects handed to the uniqueness check.
                    IEnumerable<FeatureBlueprint> undoTracesTargetObjects = lockedFeature == null ? new List<FeatureBlueprint> { featureBlueprint } : new List<FeatureBlueprint> { featureBlueprint, lockedFeature };

                    if (!CustodianHelpers.IsUniqueName(undoTracesTargetObjects,
                        aNewValueString,
                        ModelRepository.Instance.GetModels<FeatureBlueprint>(),
                        (m) => m.DisplayName))
                    {
                        // aNewValue has already been replaced with the cleaned-up name when this
                        // is thrown, but the exception reaches the caller.
                        throw new CustodianHelpers.NameNotUniqueException(aNewValueString, featureBlueprint);
                    }
                }

                // check for unique technicalname
                else if (aPropertyName == "TechnicalName")
                {
                    // Same flow as the display name branch, but the technical identifier is only
                    // validated here and never derived or renamed; a clash throws
                    // TechnicalNameNotUniqueException.
                    string validName = CustodianHelpers.EnsureValidTechnicalIdentifier(aNewValue as string ?? string.Empty, true, featureBlueprint);
                    aNewValue = (TValueType)(object)validName;

                    FeatureBlueprint lockedFeature = TraitManager.Instance.CurrentlyLockedModel as FeatureBlueprint;

                    IEnumerable<FeatureBlueprint> undoTracesTargetObjects = lockedFeature == null ? new List<FeatureBlueprint> { featureBlueprint } : new List<FeatureBlueprint> { featureBlueprint, lockedFeature };
                    if (!CustodianHelpers.IsUniqueName(undoTracesTargetObjects,
                        validName,
                        ModelRepository.Instance.GetModels<FeatureBlueprint>(),
                        m => m.TechnicalName))
                    {
                        throw new TechnicalNameNotUniqueException(validName, featureBlueprint);
                    }
                }
            }

            return CustodianResult.Ok;
        }

        /// <summary>
        /// Runs after an element is inserted into a collection and fixes names in place instead of
        /// rejecting the element.
        /// </summary>
        public void AddElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            if (State == CustodianStates.RestoringBackup)
            {
                return;
            }

            FeatureBlueprint featureBlueprint = aValue as FeatureBlueprint;
            if (featureBlueprint != null)
            {
                // A feature added to any object's Children list gets both names cleaned up and
                // made unique across all feature blueprints in the repository.
                if (aPropertyName == "Children")
                {
                    GenerateUniqueNames(featureBlueprint);
                }
            }

            FeatureBlueprint blueprint = aTargetObject as FeatureBlueprint;
            if (blueprint != null)
            {
                TraitOverride traitOverride = aValue as TraitOverride;

                // A trait override added to a feature is made unique only among that feature's own
                // Traits, not across the repository. An override with a null display name is left
                // as it is.
                if (traitOverride != null)
                {
                    var displayName = traitOverride.DisplayName;
                    if (displayName != null)
                    {
                        traitOverride.DisplayName = CustodianHelpers.GenerateUniqueName(displayName, traitOverride, blueprint.Traits, t => t.DisplayName, true);
                        var technicalName = traitOverride.TechnicalName;
                        var newTechnicalName = CustodianHelpers.GenerateUniqueName(technicalName, traitOverride, blueprint.Traits, t => t.TechnicalName, true, "_", String.Empty);
                        // The technical name is written back only when the generated name differs
                        // from the current one.
                        if (technicalName != newTechnicalName)
                        {
                            traitOverride.TechnicalName = newTechnicalName;
                        }
                    }
                }
            }

            // Adding a whole folder walks its subtree, so every feature nested anywhere inside it
            // gets unique names, not just direct children.
            IFeaturesFolder featuresFolder = aValue as IFeaturesFolder;
            if (featuresFolder != null)
            {
                BaseModel hierarchicalModel = (BaseModel)featuresFolder;

                SystemModelFinder.ModelWorker modelWorker = delegate(BaseModel currentModel, string propertyName, object payload)
                    {
                        FeatureBlueprint feature = currentModel as FeatureBlueprint;
                        if (feature != null)
                        {
                            GenerateUniqueNames(feature);
                        }

                        // The worker returns false for every model it visits; its only job is the
                        // renaming side effect.
                        return false;
                    };

                SystemModelFinder.StandardTraverseOdtChildrens(hierarchicalModel, modelWorker, null, null, null);
            }
        }

        /// <summary>
        /// Runs before a child leaves a folder's Children list. Returning Skip cancels that
        /// removal. Prompts appear only outside loading, with no object lock, no relocation in
        /// progress, IgnoreUnchaining off and GlobalMode 0.
        /// </summary>
        public CustodianResult RemovingElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            // folder is deleted
            FeaturesFolder folder = aTargetObject as FeaturesFolder;
            FeaturesUserFolder userFolder = aTargetObject as FeaturesUserFolder;
            if (folder != null || userFolder != null)
            {
                if (aPropertyName == "Children" &&
                    Custodians.Instance.CustodianState != CustodianStates.Loading &&
                    TraitManager.Instance.CurrentObjectLock == null &&
                    !RelocateOrder.IsRelocating &&
                    !IgnoreUnchaining)
                {
                    //if the hierarchyProvider is in the destroyed hierarchy, the folder doesn't have to be prompted to keep or delete its children with it!
                    bool treeAlive = !ModelRepository.Instance.IsInDestroyedHierarchy(((BusinessModel)aTargetObject).Parent);

                    FeaturesUserFolder userSubFolder = aValue as FeaturesUserFolder;
                    if (userSubFolder != null)
                    {
                        // Only a user subfolder that still has children triggers the prompt; an
                        // empty subfolder is removed without asking.
                        if (treeAlive && userSubFolder.Children.Count > 0 && Custodians.Instance.GlobalMode == 0)
                        {
                            // The dialog is shown only while no answer is stored, so the first
                            // answer applies to every later removal until the entry is null again.
                            if (StringPropertyCache[DeleteFeatureConfirmationResult] == null)
                            {
                                var result = MessageBoxEx.Show(
                                    ApplicationManifest.Instance.TextRepository.LocalizeString("Elravo.ModelsEx.Orders.ModelCustomization.DeleteFeatureFolder.Confirm.Description"),
                                    null,
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Question,
                                    MessageBoxResult.Yes,
                                    MessageBoxResult.No);

                                StringPropertyCache[DeleteFeatureConfirmationResult] = (result == MessageBoxResult.Yes) ? "True" : "False";
                            }

                            // On No, the subfolder is marked to ignore unchaining and its removal
                            // is skipped.
                            if (StringPropertyCache[DeleteFeatureConfirmationResult] != "True")
                            {
                                HierarchicalModelHelper.InvokeIgnoreUnchaining(userSubFolder);

                                return CustodianResult.Skip;
                            }
                        }
                    }

                    FeatureBlueprint featureBlueprint = aValue as FeatureBlueprint;
                    if (featureBlueprint != null)
                    {
                        if (treeAlive)
                        {
                            // FirstOrDefault yields 0 when no option provider references the
                            // feature, so an empty result counts as not referenced. Any non-zero
                            // first id marks the feature as referenced.
                            bool isReferenced = (ReferencingCacheManager.GetReferencingModelGuids(featureBlueprint, ReferencingCache.ProviderTypes.Option).FirstOrDefault() != 0);
                            // Unreferenced features are removed without a prompt; referenced ones
                            // share the same stored answer as subfolders.
                            if (isReferenced && Custodians.Instance.GlobalMode == 0)
                            {
                                if (StringPropertyCache[DeleteFeatureConfirmationResult] == null)
                                {
                                    var result = MessageBoxEx.Show(
                                        ApplicationManifest.Instance.TextRepository.LocalizeString("Elravo.ModelsEx.Orders.ModelCustomization.DeleteFeature.Confirm.Description"),
                                        null,
                                        MessageBoxButton.YesNo,
                                        MessageBoxImage.Question,
                                        MessageBoxResult.Yes,
                                        MessageBoxResult.No);

                                    StringPropertyCache[DeleteFeatureConfirmationResult] = (result == MessageBoxResult.Yes) ? "True" : "False";
                                }

                                if (StringPropertyCache[DeleteFeatureConfirmationResult] != "True")
                                {
                                    HierarchicalModelHelper.InvokeIgnoreUnchaining(featureBlueprint);

                                    return CustodianResult.Skip;
                                }
                            }
                        }
                    }
                }
            }

            return CustodianResult.Ok;
        }

        /// <summary>
        /// Runs after an element has been removed and cleans up links that pointed at it.
        /// </summary>
        public void RemoveElement<TElementType>(object aTargetObject, string aPropertyName, string aParentPropertyName, IList<TElementType> aCollection, TElementType aValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            if (State == CustodianStates.RestoringBackup)
            {
                return;
            }

            // remove trait overrides from trait positions
            FeatureBlueprint feature = aTargetObject as FeatureBlueprint;
            TraitOverride traitOverride = aValue as TraitOverride;

            if (feature != null &&
                traitOverride != null &&
                aPropertyName == "Traits" &&
                !IgnoreTraitUnchaining)
            {
                // Removing a trait override from a feature's Traits also removes the matching
                // reference from TraitPositions, unless IgnoreTraitUnchaining is set.
                feature.TraitPositions.Remove(new ModelReference<TraitOverride>(traitOverride));
            }

            // folder is deleted
            if (aTargetObject is FeaturesFolder || aTargetObject is FeaturesUserFolder)
            {
                if (aPropertyName == "Children")
                {
                    FeatureBlueprint aFeatureBlueprint = aValue as FeatureBlueprint;
                    // Feature dependencies are removed only under the same conditions that allow
                    // the delete prompt in RemovingElement, so skipped or relocated removals keep
                    // their dependencies.
                    if (aFeatureBlueprint != null &&
                        Custodians.Instance.CustodianState != CustodianStates.Loading &&
                        TraitManager.Instance.CurrentObjectLock == null &&
                        !RelocateOrder.IsRelocating &&
                        !IgnoreUnchaining)
                    {
                        TraitManager.Instance.RemoveFeatureDependencies(aFeatureBlueprint);
                    }
                }
            }
        }

        /// <summary>
        /// A newly created feature candidate starts with the fixed technical name "Feature". It
        /// becomes unique only later, through GenerateUniqueNames, when the feature is added to a
        /// Children list.
        /// </summary>
        public void CreateCandidate(object aTargetObject, IModelBase aParent)
        {
            FeatureBlueprint newFeature = aTargetObject as FeatureBlueprint;
            if (newFeature != null)
            {
                newFeature.TechnicalName = "Feature";
            }
        }

        /// <summary>
        /// Static name accessors reused by GenerateUniqueNames for every uniqueness check.
        /// </summary>
        private static CustodianHelpers.NameGetter<FeatureBlueprint> technicalNameGetter = m => m.TechnicalName;
        private static CustodianHelpers.NameGetter<FeatureBlueprint> displayNameGetter = m => m.DisplayName;

        /// <summary>
        /// The display name is done first and the technical name second. Each is validated, then
        /// made unique against all feature blueprints in the repository. Only the technical name
        /// gets "_" and an empty string as the extra naming arguments.
        /// </summary>
        private static void GenerateUniqueNames(FeatureBlueprint aFeatureBlueprint)
        {
            string validDisplayName = CustodianHelpers.EnsureValidModelName(aFeatureBlueprint.DisplayName, aFeatureBlueprint, true);

            aFeatureBlueprint.DisplayName = CustodianHelpers.GenerateUniqueName(validDisplayName, aFeatureBlueprint, ModelRepository.Instance.GetModels<FeatureBlueprint>(), displayNameGetter, true);

            string validTechnicalName = CustodianHelpers.EnsureValidTechnicalIdentifier(aFeatureBlueprint.TechnicalName, true, aFeatureBlueprint);

            aFeatureBlueprint.TechnicalName = CustodianHelpers.GenerateUniqueName(validTechnicalName,
                                                                                  aFeatureBlueprint,
                                                                                  ModelRepository.Instance.GetModels<FeatureBlueprint>(),
                                                                                  technicalNameGetter,
                                                                                  true,
                                                                                  "_",
                                                                                  String.Empty);
        }
    }
}
