// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Elravo.ModelFramework.Custodian;

namespace Elravo.ModelFramework.ComputedObservableCollections
{
    internal interface ISortedHierarchyList
    {
        bool Covers(BusinessModel aModel);
        void Refresh();
    }

    /// <summary>The live sorted lists and the batching of their refreshes; children held outside Children come from the notifier custodians.</summary>
    internal static class SortedHierarchyLists
    {
        private static readonly List<ISortedHierarchyList> sLists = new List<ISortedHierarchyList>();
        private static readonly HashSet<ISortedHierarchyList> sPending = new HashSet<ISortedHierarchyList>();
        private static readonly List<string> sIgnoredProperties = new List<string>();
        private static int sDelayDepth;

        static SortedHierarchyLists()
        {
            NotifierCustodians.SortedListNotified += ItemChanged;
            NotifierCustodians.ComparedPropertyChanged += ComparedPropertyChanged;
        }

        internal static void Add(ISortedHierarchyList aList)
        {
            sLists.Add(aList);
        }

        internal static void Remove(ISortedHierarchyList aList)
        {
            sLists.Remove(aList);
            sPending.Remove(aList);
        }

        internal static IEnumerable<BusinessModel> GetChildren(HierarchicalModel aModel)
        {
            return aModel.Children.Cast<object>().Concat(NotifierCustodians.GetExtraChildren(aModel)).OfType<BusinessModel>().Distinct().ToList();
        }

        internal static IEnumerable<INotifyCollectionChanged> GetObservedCollections(HierarchicalModel aModel)
        {
            return new[] { (INotifyCollectionChanged)aModel.Children }.Concat(NotifierCustodians.GetObservableChildren(aModel)).Where(c => c != null).Distinct().ToList();
        }

        /// <summary>aModel was added to or removed from a collection the lists follow.</summary>
        internal static void ItemChanged(object aItem, NotifyCollectionChangedAction aAction)
        {
            BusinessModel model = aItem as BusinessModel;
            foreach (ISortedHierarchyList list in sLists.ToList())
            {
                if (model == null || list.Covers(model) || list.Covers(model.Parent as BusinessModel))
                {
                    Request(list);
                }
            }
        }

        /// <summary>A property the lists sort by changed on aModel (Hierarchy: its subtree changed).</summary>
        internal static void Invalidate(BusinessModel aModel, bool aHierarchy)
        {
            foreach (ISortedHierarchyList list in sLists.ToList())
            {
                if (list.Covers(aModel) || (aHierarchy && list.Covers(aModel.Parent as BusinessModel)))
                {
                    Request(list);
                }
            }
        }

        internal static void ComparedPropertyChanged(object aModel, string aPropertyName)
        {
            if (!sIgnoredProperties.Contains(aPropertyName) && aModel is BusinessModel)
            {
                Invalidate((BusinessModel)aModel, false);
            }
        }

        internal static void Request(ISortedHierarchyList aList)
        {
            if (sDelayDepth > 0)
            {
                sPending.Add(aList);
            }
            else
            {
                aList.Refresh();
            }
        }

        /// <summary>Runs aAction with the refreshes held back, then refreshes each touched list once.</summary>
        internal static void DoDelayed(Action aAction)
        {
            sDelayDepth++;
            try
            {
                aAction();
            }
            finally
            {
                EndDelay();
            }
        }

        internal static void BeginDelay()
        {
            sDelayDepth++;
        }

        internal static void EndDelay()
        {
            if (sDelayDepth > 0 && --sDelayDepth == 0)
            {
                while (sPending.Count > 0)
                {
                    ISortedHierarchyList list = sPending.First();
                    sPending.Remove(list);
                    list.Refresh();
                }
            }
        }

        internal static void DoIgnoring(string aPropertyName, Action aAction)
        {
            sIgnoredProperties.Add(aPropertyName);
            try
            {
                aAction();
            }
            finally
            {
                sIgnoredProperties.Remove(aPropertyName);
            }
        }

        internal static bool IsIgnored(string aPropertyName)
        {
            return sIgnoredProperties.Contains(aPropertyName);
        }
    }

    /// <summary>Batching and sort control of the sorted hierarchy lists.</summary>
    public class ComputedObservableSortedHierarchyListNotifier<T>
    {
        private static readonly ComputedObservableSortedHierarchyListNotifier<T> sInstance = new ComputedObservableSortedHierarchyListNotifier<T>();

        public static ComputedObservableSortedHierarchyListNotifier<T> Instance
        {
            get { return sInstance; }
        }

        /// <summary>Runs aAction; the lists refresh once when it returns.</summary>
        public void DoDelayed(Action aAction)
        {
            SortedHierarchyLists.DoDelayed(aAction);
        }

        /// <summary>Runs aAction without re-sorting on changes of aPropertyName.</summary>
        public void DoIgnoringComparedPropertyChanged(string aPropertyName, Action aAction)
        {
            SortedHierarchyLists.DoIgnoring(aPropertyName, aAction);
        }
    }

    public static class ComputedObservableSortedHierarchyList<T>
    {
        /// <summary>Holds the refreshes of the lists back until the matching End (nestable).</summary>
        public static void StartSortedChildrenCaching()
        {
            SortedHierarchyLists.BeginDelay();
        }

        public static void EndSortedChildrenCaching()
        {
            SortedHierarchyLists.EndDelay();
        }
    }

    /// <summary>Live, sorted, flattened read-only view of the models below a root that pass a filter.</summary>
    public class ComputedObservableSortedOdtHierarchyList<T> : IList<T>, INotifyCollectionChanged, IDisposable, ISortedHierarchyList
    {
        private readonly DiagramItem mRoot;
        private readonly Func<BusinessModel, bool> mFilter;
        private readonly Func<BusinessModel, T> mToItem;
        private readonly Func<T, BusinessModel> mToModel;
        private readonly Comparison<BusinessModel> mCompare;
        private readonly bool mIncludeRoot;
        private readonly HashSet<BusinessModel> mListed = new HashSet<BusinessModel>();
        private readonly HashSet<BusinessModel> mSubtree = new HashSet<BusinessModel>();
        private readonly List<INotifyCollectionChanged> mObserved = new List<INotifyCollectionChanged>();
        private List<T> mList = new List<T>();
        private bool mDisposed;

        /// <summary>aIncludeRoot: the root itself is listed when it passes aFilter.</summary>
        public ComputedObservableSortedOdtHierarchyList(DiagramItem aRoot, Func<BusinessModel, bool> aFilter, Func<BusinessModel, T> aToItem, Func<T, BusinessModel> aToModel,
            Comparison<BusinessModel> aCompare, bool aIncludeRoot)
        {
            mRoot = aRoot;
            mFilter = aFilter;
            mToItem = aToItem;
            mToModel = aToModel;
            mCompare = aCompare;
            mIncludeRoot = aIncludeRoot;
            SortedHierarchyLists.Add(this);
            Build();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public T this[int aIndex]
        {
            get { return mList[aIndex]; }
            set { throw ReadOnly(); }
        }

        public int Count
        {
            get { return mList.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public int IndexOf(T aItem)
        {
            return mList.IndexOf(aItem);
        }

        public bool Contains(T aItem)
        {
            return mList.Contains(aItem);
        }

        public void CopyTo(T[] aArray, int aIndex)
        {
            mList.CopyTo(aArray, aIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        public void Add(T aItem) => throw ReadOnly();
        public void Insert(int aIndex, T aItem) => throw ReadOnly();
        public bool Remove(T aItem) => throw ReadOnly();
        public void RemoveAt(int aIndex) => throw ReadOnly();
        public void Clear() => throw ReadOnly();

        private static NotSupportedException ReadOnly()
        {
            return new NotSupportedException("The list is computed from the model tree");
        }

        bool ISortedHierarchyList.Covers(BusinessModel aModel)
        {
            return aModel != null && mSubtree.Contains(aModel);
        }

        void ISortedHierarchyList.Refresh()
        {
            if (!mDisposed)
            {
                List<T> old = mList;
                Build();
                if (!old.SequenceEqual(mList))
                {
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

        public void Dispose()
        {
            if (!mDisposed)
            {
                mDisposed = true;
                SortedHierarchyLists.Remove(this);
                Unobserve();
                mList = new List<T>();
                mListed.Clear();
            }
        }

        /// <summary>Collects the subtree in pre-order, keeps the models passing the filter, sorts them stably and follows their changes.</summary>
        private void Build()
        {
            Unobserve();
            List<BusinessModel> models = new List<BusinessModel>();
            Stack<BusinessModel> open = new Stack<BusinessModel>();
            open.Push(mRoot);
            while (open.Count > 0)
            {
                BusinessModel model = open.Pop();
                if (!mSubtree.Add(model))
                {
                    continue;
                }
                if ((model != mRoot || mIncludeRoot) && mFilter(model))
                {
                    models.Add(model);
                }
                foreach (INotifyCollectionChanged collection in SortedHierarchyLists.GetObservedCollections(model))
                {
                    collection.CollectionChanged += OnCollectionChanged;
                    mObserved.Add(collection);
                }
                model.PropertyChanged += OnModelPropertyChanged;
                foreach (BusinessModel child in SortedHierarchyLists.GetChildren(model).Reverse())
                {
                    open.Push(child);
                }
            }
            Dictionary<BusinessModel, int> order = new Dictionary<BusinessModel, int>();
            for (int i = 0; i < models.Count; i++)
            {
                order[models[i]] = i;
            }
            models.Sort((a, b) =>
            {
                int result = mCompare(a, b);
                return result != 0 ? result : order[a].CompareTo(order[b]);
            });
            Dictionary<BusinessModel, T> existing = new Dictionary<BusinessModel, T>();
            foreach (T item in mList)
            {
                existing[mToModel(item)] = item;
            }
            mListed.Clear();
            mListed.UnionWith(models);
            mList = models.Select(m =>
            {
                T item;
                return existing.TryGetValue(m, out item) ? item : mToItem(m);
            }).ToList();
        }

        private void Unobserve()
        {
            foreach (INotifyCollectionChanged collection in mObserved)
            {
                collection.CollectionChanged -= OnCollectionChanged;
            }
            foreach (BusinessModel model in mSubtree)
            {
                model.PropertyChanged -= OnModelPropertyChanged;
            }
            mObserved.Clear();
            mSubtree.Clear();
        }

        private void OnCollectionChanged(object aSender, NotifyCollectionChangedEventArgs aArgs)
        {
            SortedHierarchyLists.Request(this);
        }

        private void OnModelPropertyChanged(object aSender, PropertyChangedEventArgs aArgs)
        {
            BusinessModel model = aSender as BusinessModel;
            if (model != null && mListed.Contains(model) && !SortedHierarchyLists.IsIgnored(aArgs.PropertyName))
            {
                SortedHierarchyLists.Request(this);
            }
        }
    }
}
