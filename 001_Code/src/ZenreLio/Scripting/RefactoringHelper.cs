using System;
using System.Collections.Generic;
using System.Linq;
using Elravo.Editor.Scripting;
using Elravo.ModelFramework;
using ZenreLio.General.ModelCustomization;
using ZenreLio.General.ModelCustomization.Tools;
using ZenreLio.Scripting;
using Elravo.ModelFramework.ComputedObservableCollections;
using Elravo.ModelFramework.Locking;
using Elravo.ModelFramework.ProjectPartitioning;
using Elravo.ModelFramework.Scripting;
using Elravo.ModelFramework.Utils;
using SelviRex.Client;
using ZalreZo.Manifests;
using Elravo.Wpf.Framework.Dialogs;

namespace ZenreLio.Scripting
{

    /// <summary>
    /// Finds expressions that reference variables or namespaces, claims the partitions they live
    /// in, and rewrites them into design form.
    /// </summary>
    public static class RefactoringHelper
	{
		#region Public

        /// <summary>
        /// Opens a refactoring dialog for the given variable or set. The user may select the appropriate refactoring operation and the filter rule.
        /// </summary>
        /// <param name="aVariableOrSet">Variable or set to search references for.</param>
        /// <param name="aMode">The refactoring operation to use in the refactoring dialog</param>
        /// <param name="aOnlyStrayReferences">Whether to only show references to the given variable with no associated projection or to also list references to others of the same variable name.</param>
        public static void RefactorVariableReferences(IModelWithScriptingName aVariableOrSet, RefactoringOperationMode aMode, bool aOnlyStrayReferences = true)
        {
            // A null new name means only the model's current name is searched for.
            List<IModelWithExpression> candidates = FindReferencingModelsAsync(aVariableOrSet, null, aOnlyStrayReferences);

            // When nothing references the model, no dialog opens, nothing is claimed and nothing
            // is rewritten.
            if (candidates.Count <= 0)
            {
                return;
            }

            var partitions = GetAffectedPartitionModels(candidates);

            /// Do this before claiming, as this may modify model references and we do not want to claim partitions with hollow model references.
            /// Also do this bevore the user has the ability to cancel the dialog as we may alter the model already.
            if (ApplicationManifest.Instance.IsInteractive)
            {
                // Non-interactive runs skip the dialog. Any result other than Ok cancels before
                // anything is claimed.
                ScriptingManager.RefactoringResult result = ScriptingManager.Helper.OpenRefactoringDialog(partitions, aMode);
                if (result != ScriptingManager.RefactoringResult.Ok)
                {
                    return;
                }
            }

            // Candidates in partitions that could not be claimed are dropped here, so the rewrite
            // only touches claimed partitions.
            ClaimAndFilterUnclaimedModels(partitions, candidates);

            RefactorAsync(candidates, null, null);
        }

        /// <summary>
        /// Opens a refactoring dialog for the given list of variables or sets. The user may select the appropriate refactoring operation and the filter rule.
        /// </summary>
        /// <param name="aVariableOrSet">List of variable or sets to search references for.</param>
        /// <param name="aMode">The refactoring operation to use in the refactoring dialog</param>
        /// <param name="aOnlyStrayReferences">Whether to only show references to the given variable with no associated projection or to also list references to others of the same variable name.</param>
        public static void RefactorVariableReferences(List<IModelWithScriptingName> aVariableOrSet, RefactoringOperationMode aMode, bool aOnlyStrayReferences = true)
        {
            // Same flow as the single-model overload. A candidate is kept once even if it
            // references several of the given models.
            List<IModelWithExpression> candidates = FindReferencingModelsAsync(aVariableOrSet, aOnlyStrayReferences);

            if (candidates.Count <= 0)
            {
                return;
            }

            var partitions = GetAffectedPartitionModels(candidates);

            /// Do this before claiming, as this may modify model references and we do not want to claim partitions with hollow model references.
            /// Also do this bevore the user has the ability to cancel the dialog as we may alter the model already.
            if (ApplicationManifest.Instance.IsInteractive)
            {
                ScriptingManager.RefactoringResult result = ScriptingManager.Helper.OpenRefactoringDialog(partitions, aMode);
                if (result != ScriptingManager.RefactoringResult.Ok)
                {
                    return;
                }
            }

            ClaimAndFilterUnclaimedModels(partitions, candidates);

            RefactorAsync(candidates, null, null);
        }

        /// <summary>
        /// Shows a dialog to be able to abort the search.
        /// Heavy weight but tolerant to type changes between variable/namespace.
        /// </summary>
        /// <param name="aChangedModel">Either a variable, or a namespace, that might be involved into the refactoring</param>
        /// <param name="aNewName">The new name of the variable</param>
        /// <param name="aOnlyStray">If true, adds only expressions using the variable if there are no matching locations for them</param>
        /// <returns>List of models with an expression that will be affected during refactoring</returns>
        public static List<IModelWithExpression> FindReferencingModelsAsync(IModelWithScriptingName aChangedModel, string aNewName, bool aOnlyStray)
        {
            var candidates = new List<IModelWithExpression>();
            if (ApplicationManifest.Instance.IsInteractive)
            {
                ProgressDialogWrapper.DoWithProgressBarDialog(
                    "ZenreLio.Scripting.Refactoring._Self_.SearchCaption",
                    "ZenreLio.Scripting.Refactoring._Self_.SearchText",
                    aWorker =>
                    {
                        // Ensure BusyIndicator shows default type
                        aWorker.ProgressRoot.SetMaxProgress(1);

                        candidates = FindReferencingModels(aChangedModel, aNewName, aProgress => aWorker.ProgressRoot.SetProgress(aProgress), aOnlyStray);
                    },
                    1,
                    true);
            }
            else
            {
                candidates = FindReferencingModels(aChangedModel, aNewName, null, aOnlyStray);
            }
            return candidates;
        }

        public static List<IModelWithExpression> FindReferencingModelsAsync(List<IModelWithScriptingName> aChangedModels, bool aOnlyStray)
        {
            var candidates = new List<IModelWithExpression>();
            if (ApplicationManifest.Instance.IsInteractive)
            {
                ProgressDialogWrapper.DoWithProgressBarDialog(
                    "ZenreLio.Scripting.Refactoring._Self_.SearchCaption",
                    "ZenreLio.Scripting.Refactoring._Self_.SearchText",
                    aWorker =>
                    {
                        // Ensure BusyIndicator shows default type
                        aWorker.ProgressRoot.SetMaxProgress(1);

                        candidates = FindReferencingModels(aChangedModels, aProgress => aWorker.ProgressRoot.SetProgress(aProgress), aOnlyStray);
                    }, 
                    1,
                    false);
            }
            else
            {
                candidates = FindReferencingModels(aChangedModels, null, aOnlyStray);
            }
            return candidates;
        }

        /// <summary>
        /// Heavy weight but tolerant to type changes between variable/namespace
        /// </summary>
        /// <param name="aChangedModel">Either a variable, or a namespace, that might be involved into the refactoring</param>
        /// <param name="aNewName">The new name of the variable</param>
        /// <param name="aOnlyStray">If true, adds only expressions using the variable if there are no matching locations for them</param>
        /// <returns>List of models with an expression that will be affected during refactoring</returns>
        public static List<IModelWithExpression> FindReferencingModels(IModelWithScriptingName aChangedModel, string aNewName, Action<double> aOnProgress, bool aOnlyStray)
        {
            var vmgr = ScriptingManager.Instance;
            string currentName = string.Empty;
            Func<IModelWithExpression, string, bool, bool> isMatchingCandidate = null;
            var candidates = new List<IModelWithExpression>();
            // Variables match by fully qualified name and namespaces by scripting name. Any other
            // model type leaves currentName empty and returns an empty list.
            if (aChangedModel is Variable)
            {
                var variable = (Variable)aChangedModel;
                currentName = variable.GetFullyQualifiedName();
                isMatchingCandidate = vmgr.HasMatchingVariable;
            }
            else if (aChangedModel is Namespace)
            {
                var nspace = (Namespace)aChangedModel;
                currentName = nspace.ScriptingName;
                isMatchingCandidate = vmgr.HasMatchingNamespace;
            }

            if (!String.IsNullOrEmpty(currentName) && isMatchingCandidate != null)
            {
                var allCandidates = ModelRepository.Instance.GetModelsWithInterface<IModelWithExpression>(typeof(BusinessModel));
                double counter = 0;
                // Progress is the fraction of models scanned: the 3rd of 12 models reports 0.25.
                // It is reported inside Where, so it only advances as ToList enumerates.
                candidates = allCandidates.Where(aModel =>
                {
                    if (aOnProgress != null)
                        aOnProgress(++counter/allCandidates.Count);

                    // A model matches if it uses either the new name or the current one, so
                    // expressions already written with the new name are included too.
                    return isMatchingCandidate(aModel, aNewName, aOnlyStray) ||
                           isMatchingCandidate(aModel, currentName, aOnlyStray);
                }).ToList();
            }

            return candidates;
        }

        public static List<IModelWithExpression> FindReferencingModels(List<IModelWithScriptingName> aChangedModels, Action<double> aOnProgress, bool aOnlyStray)
        {
            var vmgr = ScriptingManager.Instance;
            var candidates = new List<IModelWithExpression>();

            double counter = 0;
            var allCandidates = ModelRepository.Instance.GetModelsWithInterface<IModelWithExpression>(typeof(BusinessModel));
            // Progress counts models, not model/changed-model pairs.
            foreach (var candidate in allCandidates)
            {
                if (aOnProgress != null)
                    aOnProgress(++counter / allCandidates.Count);

                foreach (var changedModel in aChangedModels)
                {
                    string currentName = string.Empty;
                    Func<IModelWithExpression, string, bool, bool> isMatchingCandidate = null;
                    
                    if (changedModel is Variable)
                    {
                        var variable = (Variable)changedModel;
                        currentName = variable.GetFullyQualifiedName();
                        isMatchingCandidate = vmgr.HasMatchingVariable;
                    }
                    else if (changedModel is Namespace)
                    {
                        var nspace = (Namespace)changedModel;
                        currentName = nspace.ScriptingName;
                        isMatchingCandidate = vmgr.HasMatchingNamespace;
                    }

                    if (!String.IsNullOrEmpty(currentName) && isMatchingCandidate != null && isMatchingCandidate(candidate, currentName, aOnlyStray))
                    {
                        candidates.Add(candidate);
                        // Stops at the first changed model found, so each candidate is added at
                        // most once.
                        break;
                    }
                }
            }

            return candidates;
        }

        /// <summary>
        /// Returns groups of partition/candidates
        /// </summary>
        /// <param name="aCandidates"></param>
        /// <returns></returns>
        public static List<BusinessModel> GetAffectedPartitionModels(List<IModelWithExpression> aCandidates)
        {
            List<BusinessModel> result = new List<BusinessModel>();
            // In server mode no partitions are returned, so nothing is claimed and every candidate
            // stays.
            if (AwsConnector.Instance.Mode == AwsMode.SERVER)
            {
                return result;
            }

            HashSet<ProjPartitionModel> partitions = new HashSet<ProjPartitionModel>();
            for (int i = 0, length = aCandidates.Count; i < length; ++i)
            {
                var candidate = aCandidates[i] as BusinessModel;
                // Only type-restricted partitions count. Candidates in other partitions add no
                // entry and are never filtered out when claiming.
                var restrictedPartition = candidate.ProjectPartition.Model as ProjPartitionTypeRestrictedModel;
                if (restrictedPartition != null)
                {
                    // The HashSet keeps each partition once, so its root is added once even when
                    // many candidates share it.
                    if (!partitions.Contains(restrictedPartition))
                    {
                        partitions.Add(restrictedPartition);
                        result.Add(restrictedPartition.OdtRoot.Model);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Given a list of lockable business models and candidate list, will claim the given models,
        /// and remove any candidates that could not be claimed.
        /// </summary>
        /// <param name="aPartitions">Lockable models to claim.</param>
        /// <param name="aCandidates">List of candidates that need to be removed if claiming goes wrong.</param>
        public static void ClaimAndFilterUnclaimedModels(List<BusinessModel> aPartitions, List<IModelWithExpression> aCandidates)
        {
            if (aPartitions.Count > 0)
            {
                foreach (var partition in aPartitions)
                {
                    var state = LockManager.Instance.LockingStrategy.GetLockingState(partition);
                    // Partitions this client has already locked are kept without claiming them
                    // again.
                    if (state != null && state.LockedByMe)
                        continue;
                    // A non-empty LockGuid that is not ours counts as a failed claim, and
                    // ClaimPartition is not tried at all.
                    var alreadyLocked = state != null && state.LockGuid != Guid.Empty;
                    if (alreadyLocked || !ScriptingManager.Helper.ClaimPartition(partition))
                    {
                        // Skip changes for partitions that could not be claimed and remove respective candidates from being looped
                        var currentPartition = partition.ProjectPartition;
                        // Removes every candidate whose ProjectPartition equals the root's
                        // partition. Each candidate is cast to ICProjectPartition, so each must
                        // implement it.
                        aCandidates.RemoveAll(aCandidate => ((ICProjectPartition)aCandidate).ProjectPartition == currentPartition);
                    }
                }
                // The caller's list is emptied after claiming.
                aPartitions.Clear();
            }
        }

        /// <summary>
        /// Searches for matching variables in the given list of expression candidates and replaces them if appropriate
        /// </summary>
        /// <param name="aCandidates">List of expressions that might contain variables to replace</param>
        /// <param name="aNsOverride">Pass null to not override any namespaces when converting to design form, or use it to override the namespaces to be used.</param>
        /// <param name="aVarOverride">Pass null to not override any variables when converting to design form, or use it to override the variables to be used.</param>
        public static void RefactorAsync(List<IModelWithExpression> aCandidates, Dictionary<string, string> aNsOverride, Dictionary<string, string> aVarOverride)
        {
            if (ApplicationManifest.Instance.IsInteractive)
            {
                ProgressDialogWrapper.DoWithProgressBarDialog(
                    "ZenreLio.Scripting.Refactoring._Self_.ProgressCaption",
                    "ZenreLio.Scripting.Refactoring._Self_.ProgressText",
                    aWorker =>
                    {
                        // Ensure BusyIndicator shows default type
                        aWorker.ProgressRoot.SetMaxProgress(1);
                        Refactor(aCandidates, aProgress => aWorker.ProgressRoot.SetProgress(aProgress), aNsOverride, aVarOverride);
                    }, 
                    1,
                    false);
            }
            else
            {
                Refactor(aCandidates, null, aNsOverride, aVarOverride);
            }
        }

        /// <summary>
        /// Searches for matching variables in the given list of expression candidates and replaces them if appropriate
        /// </summary>
        /// <param name="aCandidates">List of expressions that might contain variables to replace</param>
        /// <param name="aOnProgress">Callback function to be notified about progress on the refactoring.</param>
        /// <param name="aNsOverride">Pass null to not override any namespaces when converting to design form, or use it to override the namespaces to be used.</param>
        /// <param name="aVarOverride">Pass null to not override any variables when converting to design form, or use it to override the variables to be used.</param>
        public static void Refactor(List<IModelWithExpression> aCandidates, Action<double> aOnProgress, Dictionary<string, string> aNsOverride, Dictionary<string, string> aVarOverride)
        {
            var vmgr = ScriptingManager.Instance;
            var total = aCandidates.Count;
            double counter = 0;
            var modelsWithOverrides = new List<BusinessModel>();

            // These categories are suppressed so that each store does not trigger history tracking
            // or editor redraws. The pop in finally restores them even if a conversion throws.
            PropertyChangedNotifier.IgnoreRaiseCategories ircs = PropertyChangedNotifier.IgnoreRaiseCategories.ModelChangeHistoryTracking | PropertyChangedNotifier.IgnoreRaiseCategories.EditorTreeRendering | PropertyChangedNotifier.IgnoreRaiseCategories.EditorRulerOrEdit;
            try
            {
                PropertyChangedNotifier.PushIgnoreRaiseCategories(ircs);
                foreach (IModelWithExpression candidate in aCandidates)
                {
                    // Containment traits may store their values as ScriptTraitExpressions.
                    // In this case we need to transform and store the expression using an override too.
                    // If no override can be determined, we need to create one.

                    var scriptTraitExp = candidate as ScriptTraitExpression;
                    if (scriptTraitExp != null)
                    {
                        IModelWithFeatureStorage hostModel;
                        var traitOverride = TraitManager.Instance.GetTraitOverrideForModelValue(scriptTraitExp, out hostModel);

                        if (hostModel == null)
                        {
                            // No override available. Create a new override wrapping the trait expression to ensure override creation when converting below before storing
                            new TraitManagerWrappedExecuter().Do(traitOverride.Model, string.Empty, () => TraitManager.Instance.OverrideTraitDataValue<ScriptTraitExpression>(traitOverride.Model, "Value", scriptTraitExp, false));
                        }
                        else
                        {
                            // Override available. Override the override value with a wrapped ScriptTraitExpression to ensure override value creation when converting below before storing
                            new TraitManagerWrappedExecuter().Do(traitOverride.Model, string.Empty, () => TraitManager.Instance.OverrideTraitDataValue<ScriptTraitExpression>(hostModel, traitOverride, scriptTraitExp));
                        }
                    }

                    // Every candidate is recorded for the later raise, not only trait expressions.
                    modelsWithOverrides.Add(candidate as BusinessModel);
                    var newScript = vmgr.ConvertScriptToDesignForm(candidate, aNsOverride, aVarOverride);
                    // The store raises nothing. The change is announced later by
                    // RaiseExpressionProperties.
                    vmgr.StoreScriptNoRaise(candidate, newScript);

                    if (aOnProgress != null)
                        aOnProgress(++counter/total);
                }
            }
            finally
            {
                PropertyChangedNotifier.PopIgnoreRaiseCategories();
            }
            
            // Called outside the try, so the notifications go out only after suppression is
            // lifted.
            RaiseExpressionProperties(modelsWithOverrides);
        }

        public static void RaiseExpressionProperties(List<BusinessModel> aModelsToRaise)
        {
            // Posted to the UI dispatcher at background priority, so this method returns before
            // any notification is sent.
            ApplicationManifest.BeginInvokeUiDispatcher(() =>
            {
                // Start and End bracket the whole batch of raises.
                ComputedObservableSortedHierarchyList<BusinessModel>.StartSortedChildrenCaching();
                foreach (var model in aModelsToRaise)
                {
                    // Trait expressions are announced through the trait custodian instead of an
                    // "Expression" property change.
                    if (model is ScriptTraitExpression)
                        TraitOverrideValueModelCustodian.HandleTraitValuePropertyChanged(model);
                    else
                        model.PublicRaisePropertyChanged("Expression");                    
                }
                ComputedObservableSortedHierarchyList<BusinessModel>.EndSortedChildrenCaching();
            }, System.Windows.Threading.DispatcherPriority.Background);
        }
		#endregion
    }
}
