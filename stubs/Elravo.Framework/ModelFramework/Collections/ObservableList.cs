// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Elravo.ModelFramework
{
    public interface IObservableList<T> : IList<T>, INotifyCollectionChanged
    {
    }

    public interface ISupressCollectionChangedHandler
    {
        /// <summary>Holds back CollectionChanged until the handle is disposed (then one Reset if aResetAtEnd and something changed).</summary>
        SupressCollectionChangedModeHandle BeginSupressCollectionChangedMode(bool aResetAtEnd);
    }

    public sealed class SupressCollectionChangedModeHandle : IDisposable
    {
        private Action mEnd;

        internal SupressCollectionChangedModeHandle(Action aEnd)
        {
            mEnd = aEnd;
        }

        public void Dispose()
        {
            var end = mEnd;
            mEnd = null;
            end?.Invoke();
        }
    }

    /// <summary>Holds back CollectionChanged events while suppressed.</summary>
    internal sealed class CollectionChangedGate
    {
        private int mSuppressed;
        private bool mPending;

        /// <summary>True if the event must be held back now.</summary>
        public bool Hold()
        {
            mPending |= mSuppressed > 0;
            return mSuppressed > 0;
        }

        public SupressCollectionChangedModeHandle Begin(bool aResetAtEnd, Action aRaiseReset)
        {
            mSuppressed++;
            return new SupressCollectionChangedModeHandle(() =>
            {
                if (--mSuppressed == 0 && mPending)
                {
                    mPending = false;
                    if (aResetAtEnd)
                    {
                        aRaiseReset();
                    }
                }
            });
        }
    }

    /// <summary>A list raising CollectionChanged; derived lists hook into the three virtual edit operations.</summary>
    public class ObservableList<T> : IObservableList<T>, ISupressCollectionChangedHandler
    {
        private readonly List<T> mItems = new List<T>();
        private readonly CollectionChangedGate mGate = new CollectionChangedGate();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public SupressCollectionChangedModeHandle BeginSupressCollectionChangedMode(bool aResetAtEnd)
        {
            return mGate.Begin(aResetAtEnd, () => CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)));
        }

        private protected void RaiseCollectionChanged(NotifyCollectionChangedEventArgs aArgs)
        {
            if (!mGate.Hold())
            {
                CollectionChanged?.Invoke(this, aArgs);
            }
        }

        public int Count
        {
            get { return mItems.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int aIndex]
        {
            get { return mItems[aIndex]; }
            set { SetItem(aIndex, value); }
        }

        public void Add(T aItem)
        {
            InsertItem(mItems.Count, aItem);
        }

        public void AddRange(IEnumerable<T> aItems)
        {
            foreach (var item in aItems)
            {
                Add(item);
            }
        }

        public void AddRange(params T[] aItems)
        {
            AddRange((IEnumerable<T>)aItems);
        }

        public void Insert(int aIndex, T aItem)
        {
            InsertItem(aIndex, aItem);
        }

        public bool Remove(T aItem)
        {
            int index = mItems.IndexOf(aItem);
            return index >= 0 && RemoveItem(index);
        }

        public void RemoveAt(int aIndex)
        {
            RemoveItem(aIndex);
        }

        public void Clear()
        {
            for (int i = mItems.Count - 1; i >= 0; i--)
            {
                RemoveItem(i);
            }
        }

        /// <summary>Removes every element and disposes the removed ones.</summary>
        public void ClearAndDispose()
        {
            for (int i = mItems.Count - 1; i >= 0; i--)
            {
                T item = mItems[i];
                if (RemoveItem(i))
                {
                    DisposeRemoved(item);
                }
            }
        }

        public bool RemoveAndDispose(T aItem)
        {
            if (!Remove(aItem))
            {
                return false;
            }
            DisposeRemoved(aItem);
            return true;
        }

        public bool Contains(T aItem)
        {
            return mItems.Contains(aItem);
        }

        public int IndexOf(T aItem)
        {
            return mItems.IndexOf(aItem);
        }

        public void CopyTo(T[] aArray, int aIndex)
        {
            mItems.CopyTo(aArray, aIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return mItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private protected virtual bool InsertItem(int aIndex, T aItem)
        {
            RawInsert(aIndex, aItem);
            return true;
        }

        private protected virtual bool RemoveItem(int aIndex)
        {
            RawRemove(aIndex);
            return true;
        }

        private protected virtual void SetItem(int aIndex, T aItem)
        {
            RawSet(aIndex, aItem);
        }

        /// <summary>Disposes an element that ClearAndDispose/RemoveAndDispose removed.</summary>
        private protected virtual void DisposeRemoved(T aItem)
        {
            (aItem as IDisposable)?.Dispose();
        }

        private protected void RawInsert(int aIndex, T aItem)
        {
            mItems.Insert(aIndex, aItem);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, aItem, aIndex));
        }

        private protected void RawRemove(int aIndex)
        {
            T item = mItems[aIndex];
            mItems.RemoveAt(aIndex);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, aIndex));
        }

        private protected void RawSet(int aIndex, T aItem)
        {
            T old = mItems[aIndex];
            mItems[aIndex] = aItem;
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, aItem, old, aIndex));
        }
    }

    /// <summary>A dictionary raising CollectionChanged (items are key/value pairs); derived dictionaries hook into the edit operations.</summary>
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, ISupressCollectionChangedHandler
    {
        private readonly Dictionary<TKey, TValue> mItems = new Dictionary<TKey, TValue>();
        private readonly CollectionChangedGate mGate = new CollectionChangedGate();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public SupressCollectionChangedModeHandle BeginSupressCollectionChangedMode(bool aResetAtEnd)
        {
            return mGate.Begin(aResetAtEnd, () => CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)));
        }

        private protected void RaiseCollectionChanged(NotifyCollectionChangedEventArgs aArgs)
        {
            if (!mGate.Hold())
            {
                CollectionChanged?.Invoke(this, aArgs);
            }
        }

        public int Count
        {
            get { return mItems.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public ICollection<TKey> Keys
        {
            get { return mItems.Keys; }
        }

        public ICollection<TValue> Values
        {
            get { return mItems.Values; }
        }

        public TValue this[TKey aKey]
        {
            get { return mItems[aKey]; }
            set
            {
                TValue old;
                if (mItems.TryGetValue(aKey, out old))
                {
                    if (!Equals(old, value))
                    {
                        SetEntry(aKey, old, value);
                    }
                }
                else
                {
                    AddEntry(aKey, value);
                }
            }
        }

        public void Add(TKey aKey, TValue aValue)
        {
            if (mItems.ContainsKey(aKey))
            {
                throw new ArgumentException("An element with the same key already exists: " + aKey);
            }
            AddEntry(aKey, aValue);
        }

        public bool Remove(TKey aKey)
        {
            return mItems.ContainsKey(aKey) && RemoveEntry(aKey);
        }

        public bool ContainsKey(TKey aKey)
        {
            return mItems.ContainsKey(aKey);
        }

        public bool TryGetValue(TKey aKey, out TValue aValue)
        {
            return mItems.TryGetValue(aKey, out aValue);
        }

        public void Clear()
        {
            foreach (var key in new List<TKey>(mItems.Keys))
            {
                RemoveEntry(key);
            }
        }

        /// <summary>Removes every entry and disposes the removed values.</summary>
        public void ClearAndDispose()
        {
            foreach (var entry in new List<KeyValuePair<TKey, TValue>>(mItems))
            {
                if (RemoveEntry(entry.Key))
                {
                    DisposeRemoved(entry.Value);
                }
            }
        }

        public bool RemoveAndDispose(TKey aKey)
        {
            TValue value;
            if (!mItems.TryGetValue(aKey, out value) || !RemoveEntry(aKey))
            {
                return false;
            }
            DisposeRemoved(value);
            return true;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return mItems.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> aItem)
        {
            Add(aItem.Key, aItem.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> aItem)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)mItems).Contains(aItem);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] aArray, int aIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)mItems).CopyTo(aArray, aIndex);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> aItem)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)this).Contains(aItem) && Remove(aItem.Key);
        }

        private protected virtual void AddEntry(TKey aKey, TValue aValue)
        {
            RawAdd(aKey, aValue);
        }

        private protected virtual void SetEntry(TKey aKey, TValue aOldValue, TValue aNewValue)
        {
            RawSet(aKey, aNewValue);
        }

        private protected virtual bool RemoveEntry(TKey aKey)
        {
            RawRemove(aKey);
            return true;
        }

        private protected virtual void DisposeRemoved(TValue aValue)
        {
            (aValue as IDisposable)?.Dispose();
        }

        private protected void RawAdd(TKey aKey, TValue aValue)
        {
            mItems.Add(aKey, aValue);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(aKey, aValue)));
        }

        private protected void RawSet(TKey aKey, TValue aValue)
        {
            TValue old = mItems[aKey];
            mItems[aKey] = aValue;
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                new KeyValuePair<TKey, TValue>(aKey, aValue), new KeyValuePair<TKey, TValue>(aKey, old)));
        }

        private protected void RawRemove(TKey aKey)
        {
            TValue old = mItems[aKey];
            mItems.Remove(aKey);
            RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(aKey, old)));
        }
    }
}
