using System.Collections.Generic;
using System.Linq;

namespace ZalreZo.Data
{
    /// <summary>
    /// A dictionary that keeps its keys in an order of their own (insertion, moves, or sorted).
    /// </summary>
    public class ListDictionary<TKey, TValue>
    {
        private readonly List<TKey> mKeys = new List<TKey>();
        private readonly Dictionary<TKey, TValue> mValues = new Dictionary<TKey, TValue>();

        public int Count
        {
            get { return mKeys.Count; }
        }

        /// <summary>
        /// The keys in their order.
        /// </summary>
        public List<TKey> KeyList
        {
            get { return mKeys; }
        }

        /// <summary>
        /// The values in the order of their keys.
        /// </summary>
        public IEnumerable<TValue> Values
        {
            get { return mKeys.Select(k => mValues[k]); }
        }

        /// <summary>
        /// The value at position aIndex.
        /// </summary>
        public TValue this[int aIndex]
        {
            get { return mValues[mKeys[aIndex]]; }
        }

        /// <summary>
        /// The value of aKey; setting a new key appends it.
        /// </summary>
        public TValue this[TKey aKey]
        {
            get { return mValues[aKey]; }
            set
            {
                if (!mValues.ContainsKey(aKey))
                {
                    mKeys.Add(aKey);
                }

                mValues[aKey] = value;
            }
        }

        public void Add(TKey aKey, TValue aValue)
        {
            InsertAt(mKeys.Count, aKey, aValue);
        }

        public void InsertAt(int aIndex, TKey aKey, TValue aValue)
        {
            mValues.Add(aKey, aValue);
            mKeys.Insert(aIndex, aKey);
        }

        public bool ContainsKey(TKey aKey)
        {
            return mValues.ContainsKey(aKey);
        }

        public bool TryGetValue(TKey aKey, out TValue aValue)
        {
            return mValues.TryGetValue(aKey, out aValue);
        }

        public bool Remove(TKey aKey)
        {
            return mValues.Remove(aKey) && mKeys.Remove(aKey);
        }

        public void RemoveAt(int aIndex)
        {
            mValues.Remove(mKeys[aIndex]);
            mKeys.RemoveAt(aIndex);
        }

        /// <summary>
        /// Moves aKey to the first position.
        /// </summary>
        public void SendToHead(TKey aKey)
        {
            if (mKeys.Remove(aKey))
            {
                mKeys.Insert(0, aKey);
            }
        }

        /// <summary>
        /// Moves aKey to the last position.
        /// </summary>
        public void SendToTail(TKey aKey)
        {
            if (mKeys.Remove(aKey))
            {
                mKeys.Add(aKey);
            }
        }

        /// <summary>
        /// Orders the keys by their default comparer (so that <see cref="KeyList"/> can be binary searched).
        /// </summary>
        public void Sort()
        {
            mKeys.Sort();
        }

        public void Clear()
        {
            mKeys.Clear();
            mValues.Clear();
        }
    }
}
