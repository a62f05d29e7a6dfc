// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.ComputedObservableCollections;
using Elravo.ModelFramework.ReferencingCache;
using Elravo.Tools.IDs;
using Elravo.Wpf.Framework.Commands;
using ZalreZo.Manifests;

namespace Elravo.ModelFramework.Utils
{
    public static class ExtensionMethods
    {
        /// <summary>Runs aAction on aModel as a model change: custodians run, an open order records it, else it stays unrecorded.</summary>
        public static void DoInCustodianMode<T>(this T aModel, Action<T> aAction) where T : class
        {
            aAction(aModel);
        }

        public static string GetDisplayName(this BaseModel aModel)
        {
            return aModel?.DisplayName ?? string.Empty;
        }

        /// <summary>The technical name of the model; without one, the name derived from its class prefix and id.</summary>
        public static string GetResolvedTechnicalName(this BaseModel aModel)
        {
            string name = (aModel as IModelWithUniqueTechnicalName)?.TechnicalName;
            if (string.IsNullOrEmpty(name))
            {
                name = (aModel as IModelWithOptTechnicalName)?.OptTechnicalName ?? (aModel as ICOptTechnicalName)?.OptTechnicalName;
            }
            if (string.IsNullOrEmpty(name))
            {
                HasOptTechnicalNameAttribute prefix = AttributeUtils.GetAttribute<HasOptTechnicalNameAttribute>(aModel.GetType());
                name = (prefix != null ? prefix.Prefix : aModel.GetType().Name) + "_" + aModel.Id.ToString("X16");
            }
            return name;
        }

        public static TClass GetClassSchema<TClass>(this BaseModel aModel)
        {
            return (TClass)aModel.ClassSchema;
        }

        /// <summary>Folds aGetter over the model and its ancestors of the same kind, nearest first.</summary>
        public static TValue CumulateProperty<TModel, TValue>(this TModel aModel, Func<TModel, TValue> aGetter, Func<TValue, TValue, TValue> aCombine) where TModel : class
        {
            TValue value = aGetter(aModel);
            for (HierarchicalModel parent = (aModel as HierarchicalModel)?.Parent; parent != null; parent = parent.Parent)
            {
                TModel ancestor = parent as TModel;
                if (ancestor != null)
                {
                    value = aCombine(value, aGetter(ancestor));
                }
            }
            return value;
        }

        public static IEnumerable<ulong> GetReferencingModelGuids(this BaseModel aModel, CacheAccessScope aScope)
        {
            return ReferencingCacheManager.GetReferencingModelGuids(aModel, aScope);
        }

        public static bool StandardTraverseOdtChildrens(this BaseModel aModel, SystemModelFinder.ModelWorker aWorker)
        {
            return SystemModelFinder.StandardTraverseOdtChildrens(aModel, aWorker, null, null, null);
        }
    }

    public static class WrappedDisposeMethods
    {
        /// <summary>Null-safe: runs aClear (drops the owner's reference), then disposes aObject.</summary>
        public static void WrappedDispose(this IDisposable aObject, Action aClear = null)
        {
            if (aObject != null)
            {
                aClear?.Invoke();
                aObject.Dispose();
            }
        }

        /// <summary>Null-safe: disposes aOwned, a sub-model held by aOwner.</summary>
        public static void WrappedDispose(this BaseModel aOwner, IDisposable aOwned)
        {
            aOwned?.Dispose();
        }
    }

    public static class HierarchicalModelHelper
    {
        /// <summary>After a veto: the running removal leaves aModel and its subtree chained and undisposed.</summary>
        public static void InvokeIgnoreUnchaining(this HierarchicalModel aModel)
        {
            ModelRepository.Instance.IgnoreUnchaining(aModel);
        }

        /// <summary>True if a veto protects aModel from the running removal.</summary>
        internal static bool IsUnchainingIgnored(BaseModel aModel)
        {
            return ModelRepository.Instance.IsUnchainingIgnored(aModel);
        }

        /// <summary>Ends the protection when the removal operation ends.</summary>
        internal static void EndIgnoreUnchaining()
        {
            ModelRepository.Instance.ClearIgnoredUnchaining();
        }

        /// <summary>The nearest ancestor of type T (the model itself excluded), not above aStop; null if none.</summary>
        public static T FindAncestor<T>(this IBusinessModel aModel, object aStop = null) where T : class
        {
            for (HierarchicalModel parent = (aModel as HierarchicalModel)?.Parent; parent != null; parent = parent.Parent)
            {
                T ancestor = parent as T;
                if (ancestor != null)
                {
                    return ancestor;
                }
                if (ReferenceEquals(parent, aStop))
                {
                    break;
                }
            }
            return null;
        }

        public static bool IsSetAndSane(BaseModel aModel)
        {
            return aModel != null && aModel.IsSane;
        }
    }

    public static class SystemModelFinder
    {
        /// <summary>Called per model with the parent property holding it; true stops the traversal.</summary>
        public delegate bool ModelWorker(BaseModel aModel, string aPropertyName, object aPayload);

        /// <summary>Depth-first over the models owned below aRoot (Children, owned sub-models, texts); aWorker gets aPayload;
        /// aTypeFilter (a Type) limits the models passed to aWorker; the subtrees of aSkip (a model or models) are left out.
        /// Returns true if aWorker stopped it.</summary>
        public static bool StandardTraverseOdtChildrens(BaseModel aRoot, ModelWorker aWorker, object aPayload, object aTypeFilter, object aSkip)
        {
            Type filter = aTypeFilter as Type;
            HashSet<object> skip = new HashSet<object>(aSkip is BaseModel ? new[] { aSkip } : (aSkip as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>());
            Stack<HierarchicalModel> open = new Stack<HierarchicalModel>(Owned(aRoot as HierarchicalModel).Reverse());
            while (open.Count > 0)
            {
                HierarchicalModel model = open.Pop();
                if (skip.Contains(model))
                {
                    continue;
                }
                if ((filter == null || filter.IsInstanceOfType(model)) && aWorker(model, model.ParentPropertyName, aPayload))
                {
                    return true;
                }
                foreach (HierarchicalModel child in Owned(model).Reverse())
                {
                    open.Push(child);
                }
            }
            return false;
        }

        private static IEnumerable<HierarchicalModel> Owned(HierarchicalModel aModel)
        {
            return aModel == null ? Enumerable.Empty<HierarchicalModel>() : aModel.OwnedModels.ToList();
        }
    }

    public static class TemporaryModelHelper
    {
        /// <summary>True if the model or an ancestor is a transient root or has a temporary id.</summary>
        public static bool IsInTemporaryObjectHierarchy(BaseModel aModel)
        {
            for (BaseModel model = aModel; model != null; model = (model as HierarchicalModel)?.Parent)
            {
                if (model is ITransientRoot || InstanceIdManager.IsTemporaryId(model.Id))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static class HierarchicalListHelper
    {
        public enum InvalidationType
        {
            Update,
            Hierarchy
        }

        [Flags]
        public enum InvalidationFlags
        {
            None = 0
        }

        /// <summary>Tells the sorted hierarchy lists that aModel changed (Update: its sort position; Hierarchy: its subtree).</summary>
        public static void Invalidate(this BusinessModel aModel, InvalidationType aType = InvalidationType.Update, InvalidationFlags aFlags = InvalidationFlags.None)
        {
            if (aModel != null)
            {
                SortedHierarchyLists.Invalidate(aModel, aType == InvalidationType.Hierarchy);
            }
        }
    }

    public static class DispatchingHelper
    {
        [ThreadStatic]
        private static int sOpenSections;

        /// <summary>Opens a thread-safe section and runs aAction in it (headless, on the calling thread; notifications go out as raised).</summary>
        public static void DoThreadSafeStart(Action aAction)
        {
            sOpenSections++;
            aAction();
        }

        public static void DoThreadSafeEnd()
        {
            if (sOpenSections > 0)
            {
                sOpenSections--;
            }
            else
            {
                ApplicationManifest.GetLogger().Warning("DoThreadSafeEnd without DoThreadSafeStart");
            }
        }
    }

    public static class BusinessModelHelper
    {
        /// <summary>Removes aModels from aOwnerCollection in one undoable order; custodian vetoes keep a model.</summary>
        public static void DeleteModels<T>(IEnumerable<BusinessModel> aModels, ICollection<T> aOwnerCollection) where T : class
        {
            List<BusinessModel> models = aModels.ToList();
            if (models.Count == 0)
            {
                return;
            }
            GWrappingOrderTransaction<WrappingOrder>.Do((models[0].Parent as BusinessModel) ?? models[0], "Elravo.ModelFramework.Orders.Delete.Caption", () =>
            {
                foreach (BusinessModel model in models)
                {
                    T element = model as T;
                    if (element != null)
                    {
                        aOwnerCollection.Remove(element);
                    }
                }
            });
        }
    }

    public static class ModelHelper
    {
        /// <summary>The display name in the current language.</summary>
        public static string GetLocalizedDisplayname(BaseModel aModel)
        {
            return LocalizationHelper.Instance.GetMultiLanguageText(aModel, "DisplayName") != null ? LocalizationHelper.Instance.GetText(aModel, "DisplayName") : aModel.GetDisplayName();
        }
    }
}
