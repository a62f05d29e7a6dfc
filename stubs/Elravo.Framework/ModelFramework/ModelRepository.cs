// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elravo.ModelFramework
{
    /// <summary>Every live model by id; the chained set holds the models reachable from a root.</summary>
    public class ModelRepository
    {
        private static readonly ModelRepository sInstance = new ModelRepository();

        private readonly Dictionary<ulong, BaseModel> mModels = new Dictionary<ulong, BaseModel>();
        private readonly HashSet<BaseModel> mChained = new HashSet<BaseModel>();
        private readonly HashSet<BaseModel> mDestroying = new HashSet<BaseModel>();
        private readonly HashSet<BaseModel> mIgnoreUnchaining = new HashSet<BaseModel>();
        private readonly object mLock = new object();

        public static ModelRepository Instance
        {
            get { return sInstance; }
        }

        /// <summary>Raised when a model enters (true) or leaves (false) the chained set.</summary>
        internal event Action<BaseModel, bool> ChainStateChanged;

        /// <summary>Most recently chained project root.</summary>
        internal BaseModel ProjectRoot { get; private set; }

        internal void Register(BaseModel aModel)
        {
            lock (mLock)
            {
                mModels[aModel.Id] = aModel;
            }
            if (aModel is IProjectRoot)
            {
                ChainingFinished(aModel);
            }
        }

        internal void ReKey(BaseModel aModel, ulong aOldId)
        {
            lock (mLock)
            {
                if (mModels.TryGetValue(aOldId, out BaseModel vModel) && vModel == aModel)
                {
                    mModels.Remove(aOldId);
                }
                if (!aModel.IsDisposed)
                {
                    mModels[aModel.Id] = aModel;
                }
            }
        }

        internal void Unregister(BaseModel aModel)
        {
            bool vWasChained;
            lock (mLock)
            {
                if (mModels.TryGetValue(aModel.Id, out BaseModel vModel) && vModel == aModel)
                {
                    mModels.Remove(aModel.Id);
                }
                vWasChained = mChained.Remove(aModel);
                mDestroying.Remove(aModel);
                mIgnoreUnchaining.Remove(aModel);
            }
            if (vWasChained)
            {
                ChainStateChanged?.Invoke(aModel, false);
            }
        }

        public BaseModel GetModel(ulong aId)
        {
            lock (mLock)
            {
                return aId != 0 && mModels.TryGetValue(aId, out BaseModel vModel) && !vModel.IsDisposed ? vModel : null;
            }
        }

        public T GetModel<T>(ulong aId)
        {
            return GetModel(aId) is T vModel ? vModel : default(T);
        }

        public bool IsChained(BaseModel aModel)
        {
            lock (mLock)
            {
                return aModel != null && mChained.Contains(aModel);
            }
        }

        private List<BaseModel> ChainedModels()
        {
            lock (mLock)
            {
                return mModels.Values.Where(aM => mChained.Contains(aM) && !aM.IsDisposed).ToList();
            }
        }

        public IEnumerable<T> GetModels<T>()
        {
            return ChainedModels().OfType<T>();
        }

        public IEnumerable<T> GetModels<T>(Type aCategoryType, Func<T, bool> aFilter = null)
        {
            return ChainedModels().Where(aCategoryType.IsInstanceOfType).OfType<T>().Where(aM => aFilter == null || aFilter(aM));
        }

        /// <summary>Chained models of type aBaseType that implement T.</summary>
        public IList<T> GetModelsWithInterface<T>(Type aBaseType)
        {
            return ChainedModels().Where(aBaseType.IsInstanceOfType).OfType<T>().ToList();
        }

        public IList<ulong> GetModelIdsByOptTechnicalName(string aOptTechnicalName)
        {
            return ChainedModels().Where(aM => aM is IModelWithOptTechnicalName vNamed && string.Equals(vNamed.OptTechnicalName, aOptTechnicalName, StringComparison.Ordinal)).Select(aM => aM.Id).ToList();
        }

        /// <summary>Chains the model and the models it owns; a new project root unchains the previous one.</summary>
        public void ChainingFinished(BaseModel aModel)
        {
            List<BaseModel> vChained = new List<BaseModel>();
            BaseModel vOldRoot = null;
            lock (mLock)
            {
                foreach (BaseModel vModel in Subtree(aModel))
                {
                    if (!vModel.IsDisposed && mChained.Add(vModel))
                    {
                        vChained.Add(vModel);
                    }
                }
                if (aModel is IProjectRoot && ProjectRoot != aModel)
                {
                    vOldRoot = ProjectRoot;
                    ProjectRoot = aModel;
                }
            }
            if (vOldRoot != null)
            {
                UnchainingFinished(vOldRoot);
                Forget(vOldRoot);
            }
            foreach (BaseModel vModel in vChained)
            {
                vModel.NotifyChained(true);
                ChainStateChanged?.Invoke(vModel, true);
            }
        }

        /// <summary>The closed project's models no longer resolve by id: the new project's fixed-id folders are found, not the old ones.</summary>
        private void Forget(BaseModel aRoot)
        {
            lock (mLock)
            {
                foreach (BaseModel vModel in Subtree(aRoot))
                {
                    if (mModels.TryGetValue(vModel.Id, out BaseModel vKnown) && vKnown == vModel)
                    {
                        mModels.Remove(vModel.Id);
                    }
                }
            }
        }

        /// <summary>Marks the model and its subtree as being destroyed.</summary>
        public void Unchaining(BaseModel aModel)
        {
            lock (mLock)
            {
                if (!mIgnoreUnchaining.Contains(aModel))
                {
                    mDestroying.UnionWith(Subtree(aModel));
                }
            }
        }

        /// <summary>Removes the model and its subtree from the chained set; they stay resolvable by id.</summary>
        public void UnchainingFinished(BaseModel aModel)
        {
            List<BaseModel> vUnchained = new List<BaseModel>();
            lock (mLock)
            {
                if (mIgnoreUnchaining.Contains(aModel))
                {
                    return;
                }
                foreach (BaseModel vModel in Subtree(aModel))
                {
                    mDestroying.Remove(vModel);
                    if (mChained.Remove(vModel))
                    {
                        vUnchained.Add(vModel);
                    }
                }
            }
            foreach (BaseModel vModel in vUnchained)
            {
                vModel.NotifyChained(false);
                ChainStateChanged?.Invoke(vModel, false);
            }
        }

        public bool IsInDestroyedHierarchy(object aModel)
        {
            BaseModel vModel = aModel as BaseModel;
            lock (mLock)
            {
                return vModel != null && (vModel.IsDisposed || mDestroying.Contains(vModel));
            }
        }

        /// <summary>Keeps the model and its subtree chained through the running removal (after a custodian veto).</summary>
        internal void IgnoreUnchaining(BaseModel aModel)
        {
            lock (mLock)
            {
                foreach (BaseModel vModel in Subtree(aModel))
                {
                    mIgnoreUnchaining.Add(vModel);
                    mDestroying.Remove(vModel);
                }
            }
        }

        internal bool IsUnchainingIgnored(BaseModel aModel)
        {
            lock (mLock)
            {
                return mIgnoreUnchaining.Contains(aModel);
            }
        }

        internal void ClearIgnoredUnchaining()
        {
            lock (mLock)
            {
                mIgnoreUnchaining.Clear();
            }
        }

        /// <summary>Refreshes the cached constraint values of every dependency whose target is alive.</summary>
        public void LazyMatchWithDependencyConstraints()
        {
            foreach (ModelDependency vDependency in GetModels<ModelDependency>().ToList())
            {
                vDependency.MatchConstraints();
            }
        }

        private static IEnumerable<BaseModel> Subtree(BaseModel aModel)
        {
            Stack<BaseModel> vStack = new Stack<BaseModel>();
            HashSet<BaseModel> vSeen = new HashSet<BaseModel>();
            vStack.Push(aModel);
            while (vStack.Count > 0)
            {
                BaseModel vModel = vStack.Pop();
                if (vModel == null || !vSeen.Add(vModel))
                {
                    continue;
                }
                yield return vModel;
                if (vModel is HierarchicalModel vHierarchical)
                {
                    foreach (HierarchicalModel vOwned in vHierarchical.OwnedModels)
                    {
                        vStack.Push(vOwned);
                    }
                }
            }
        }
    }
}
