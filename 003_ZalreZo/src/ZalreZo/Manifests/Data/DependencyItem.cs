using System.Collections.Generic;
using ZalreZo.Bootstrapping;

namespace ZalreZo.Manifests.Data
{
    /// <summary>
    /// Item that must come after the items it requires.
    /// </summary>
    public abstract class DependencyItem<T> where T : DependencyItem<T>
    {
        private readonly List<T> mRequiredItems = new List<T>();

        public List<T> RequiredItems
        {
            get { return mRequiredItems; }
        }

        /// <summary>
        /// Orders the items so that each follows the items it requires, otherwise keeping their order.
        /// </summary>
        public static List<T> SortByDependencies(IEnumerable<T> aItems)
        {
            var lSorted = new List<T>();
            var lVisiting = new HashSet<T>();
            foreach (T lItem in aItems)
                Visit(lItem, lVisiting, lSorted);
            return lSorted;
        }

        private static void Visit(T aItem, HashSet<T> aVisiting, List<T> aSorted)
        {
            if (aSorted.Contains(aItem))
                return;
            if (!aVisiting.Add(aItem))
                throw new ManifestException("Elravo.Bootstrap.CyclicDependency");

            foreach (T lRequired in aItem.RequiredItems)
                Visit(lRequired, aVisiting, aSorted);

            aVisiting.Remove(aItem);
            aSorted.Add(aItem);
        }
    }
}
