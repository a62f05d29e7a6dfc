// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Elravo.ModelFramework.Attributes;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.MacroOrder;
using Elravo.ModelFramework.Utils;
using Elravo.Wpf.Framework.Commands.Edit;

namespace Elravo.ModelFramework
{
    /// <summary>Owner, holder property and its attributes, shared by the custodian collections.</summary>
    internal sealed class CollectionHolder
    {
        private static readonly ConcurrentDictionary<Tuple<Type, string>, PropertyInfo> sProperties = new ConcurrentDictionary<Tuple<Type, string>, PropertyInfo>();

        public CollectionHolder(BaseModel aOwner, string aPropertyName)
        {
            Owner = aOwner;
            PropertyName = aPropertyName;
            var property = aOwner == null ? null : sProperties.GetOrAdd(Tuple.Create(aOwner.GetType(), aPropertyName), aKey => FindProperty(aKey.Item1, aKey.Item2));
            ListFlags = AttributeUtils.GetAttribute<ListCustodianFlagsAttribute>(property)?.Flags ?? 0;
            DictFlags = AttributeUtils.GetAttribute<DictCustodianFlagsAttribute>(property)?.Flags ?? 0;
            IsUnique = AttributeUtils.GetAttribute<UniqueElementsListAttribute>(property) != null;
            IsRecorded = aOwner == null || AttributeUtils.GetAttribute<OmitMacroOrderCreationAttribute>(aOwner.GetType()) == null;
        }

        public BaseModel Owner { get; }
        public string PropertyName { get; }
        public CustodianListCollectionFlag ListFlags { get; }
        public CustodianDictionaryFlag DictFlags { get; }
        public bool IsUnique { get; }
        public bool IsRecorded { get; }

        public bool IsRecording
        {
            get { return IsRecorded && MacroOrderManager.IsRecording; }
        }

        public static string NameOf(Expression<Func<object>> aProperty)
        {
            return PropertyChangedNotifier.GetPropertyName(aProperty);
        }

        public void Record(Action aUndo, Action aRedo, Action<bool> aDiscard)
        {
            if (IsRecorded)
            {
                MacroOrderManager.Record(aUndo, aRedo, aDiscard);
            }
        }

        /// <summary>The owner takes a model element: parent, holder property, chaining.</summary>
        public void Attach(object aItem)
        {
            var owner = Owner as HierarchicalModel;
            var model = aItem as HierarchicalModel;
            if (owner == null || model == null)
            {
                return;
            }
            if (model.Parent != owner)
            {
                model.SetParentCore(owner);
            }
            model.ParentPropertyName = PropertyName;
            if (ModelRepository.Instance.IsChained(owner) && !ModelRepository.Instance.IsChained(model))
            {
                using (Custodians.Instance.PushState(CustodianStates.ModelChaining))
                {
                    ModelRepository.Instance.ChainingFinished(model);
                }
            }
        }

        /// <summary>False if a custodian veto protects the element from the running removal.</summary>
        public bool MayRemove(object aItem)
        {
            var model = aItem as BaseModel;
            return model == null || !(ModelRepository.Instance.IsUnchainingIgnored(model) || HierarchicalModelHelper.IsUnchainingIgnored(model));
        }

        public void BeginDetach(object aItem)
        {
            var model = aItem as BaseModel;
            if (model != null && !RelocateOrder.IsRelocating && ModelRepository.Instance.IsChained(model))
            {
                using (Custodians.Instance.PushState(CustodianStates.Deleting))
                {
                    ModelRepository.Instance.Unchaining(model);
                }
            }
        }

        /// <summary>The element has left the owner: unchained (unless relocated) and without parent.</summary>
        public void EndDetach(object aItem)
        {
            var model = aItem as HierarchicalModel;
            if (model != null && !RelocateOrder.IsRelocating && ModelRepository.Instance.IsInDestroyedHierarchy(model))
            {
                using (Custodians.Instance.PushState(CustodianStates.Deleting))
                {
                    ModelRepository.Instance.UnchainingFinished(model);
                }
            }
            if (model != null && model.Parent == Owner)
            {
                model.SetParentCore(null);
                model.ParentPropertyName = null;
            }
        }

        /// <summary>Disposes a removed model element that no history can bring back and that found no other place.</summary>
        public static void Drop(object aItem, bool aStillHeld)
        {
            var model = aItem as BaseModel;
            if (model != null && !aStillHeld && !model.IsDisposed && (model as HierarchicalModel)?.Parent == null)
            {
                model.Dispose();
            }
        }

        private static PropertyInfo FindProperty(Type aType, string aName)
        {
            for (var type = aType; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(aName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }
    }

    /// <summary>A list property of a model: custodians see every change, changes are recorded for undo.</summary>
    public class CustodianObservableList<T> : ObservableList<T>
    {
        internal readonly CollectionHolder mHolder;

        public CustodianObservableList(BaseModel aOwner, string aPropertyName)
        {
            mHolder = new CollectionHolder(aOwner, aPropertyName);
        }

        public CustodianObservableList(BaseModel aOwner, Expression<Func<object>> aProperty)
            : this(aOwner, CollectionHolder.NameOf(aProperty))
        {
        }

        /// <summary>True for lists that own their (model) elements.</summary>
        internal virtual bool OwnsElements
        {
            get { return false; }
        }

        private protected override bool InsertItem(int aIndex, T aItem)
        {
            if (mHolder.IsUnique && Contains(aItem))
            {
                return false;
            }
            if (OwnsElements)
            {
                mHolder.Attach(aItem);
            }
            RawInsert(aIndex, aItem);
            mHolder.Record(() => RemoveItem(IndexOf(aItem)), () => InsertItem(Math.Min(aIndex, Count), aItem), aDone => DropElement(aItem, !aDone));
            Custodians.Instance.AddElement(mHolder.Owner, mHolder.PropertyName, this, aItem, aIndex, mHolder.ListFlags);
            return true;
        }

        private protected override bool RemoveItem(int aIndex)
        {
            if (aIndex < 0 || aIndex >= Count)
            {
                return false;
            }
            T item = this[aIndex];
            var owner = mHolder.Owner;
            if (!MacroOrderManager.IsReplaying && (!Custodians.Instance.RemovingElement(owner, mHolder.PropertyName, this, item, aIndex, mHolder.ListFlags) || !mHolder.MayRemove(item)))
            {
                return false;
            }
            if (OwnsElements)
            {
                mHolder.BeginDetach(item);
            }
            RawRemove(aIndex);
            mHolder.Record(() => InsertItem(Math.Min(aIndex, Count), item), () => RemoveItem(IndexOf(item)), aDone => DropElement(item, aDone));
            Custodians.Instance.RemoveElement(owner, mHolder.PropertyName, this, item, aIndex, mHolder.ListFlags);
            if (OwnsElements)
            {
                mHolder.EndDetach(item);
            }
            return true;
        }

        private protected override void SetItem(int aIndex, T aItem)
        {
            T old = this[aIndex];
            if (Equals(old, aItem))
            {
                return;
            }
            if (OwnsElements)
            {
                mHolder.Attach(aItem);
                mHolder.BeginDetach(old);
            }
            RawSet(aIndex, aItem);
            mHolder.Record(() => SetItem(aIndex, old), () => SetItem(aIndex, aItem), aDone => DropElement(aDone ? old : aItem, true));
            Custodians.Instance.SetElement(mHolder.Owner, mHolder.PropertyName, this, old, aItem, aIndex, mHolder.ListFlags);
            if (OwnsElements)
            {
                mHolder.EndDetach(old);
            }
        }

        /// <summary>While a recorded order runs, removed elements are disposed only when the record leaves the history.</summary>
        private protected override void DisposeRemoved(T aItem)
        {
            if (!OwnsElements || !mHolder.IsRecording)
            {
                base.DisposeRemoved(aItem);
            }
        }

        /// <summary>A record of aItem leaves the history; aRemoved: the element is out of the list in the recorded state.</summary>
        private void DropElement(T aItem, bool aRemoved)
        {
            if (OwnsElements && aRemoved)
            {
                CollectionHolder.Drop(aItem, Contains(aItem));
            }
        }
    }

    /// <summary>A list property owning its model elements (parent, chaining, disposal).</summary>
    public class CustodianObservableModelList<T> : CustodianObservableList<T> where T : class
    {
        public CustodianObservableModelList(BaseModel aOwner, string aPropertyName)
            : base(aOwner, aPropertyName)
        {
        }

        public CustodianObservableModelList(BaseModel aOwner, Expression<Func<object>> aProperty)
            : base(aOwner, aProperty)
        {
        }

        internal override bool OwnsElements
        {
            get { return true; }
        }
    }

    public class CustodianObservableModelDependencyList : CustodianObservableModelList<ModelDependency>
    {
        public CustodianObservableModelDependencyList(BaseModel aOwner, string aPropertyName)
            : base(aOwner, aPropertyName)
        {
        }

        public CustodianObservableModelDependencyList(BaseModel aOwner, Expression<Func<object>> aProperty)
            : base(aOwner, aProperty)
        {
        }
    }

    /// <summary>A dictionary property of a model: custodians see every change, changes are recorded for undo.</summary>
    public class CustodianObservableDictionary<TKey, TValue> : ObservableDictionary<TKey, TValue>
    {
        internal readonly CollectionHolder mHolder;

        public CustodianObservableDictionary(BaseModel aOwner, string aPropertyName)
        {
            mHolder = new CollectionHolder(aOwner, aPropertyName);
        }

        internal virtual bool OwnsElements
        {
            get { return false; }
        }

        private protected override void AddEntry(TKey aKey, TValue aValue)
        {
            if (OwnsElements)
            {
                mHolder.Attach(aValue);
            }
            RawAdd(aKey, aValue);
            mHolder.Record(() => Remove(aKey), () => Put(aKey, aValue), aDone => DropValue(aValue, !aDone));
            Custodians.Instance.AddDictEntry(mHolder.Owner, mHolder.PropertyName, this, aKey, aValue, mHolder.DictFlags);
        }

        private protected override void SetEntry(TKey aKey, TValue aOldValue, TValue aNewValue)
        {
            if (OwnsElements)
            {
                mHolder.Attach(aNewValue);
                mHolder.BeginDetach(aOldValue);
            }
            RawSet(aKey, aNewValue);
            mHolder.Record(() => Put(aKey, aOldValue), () => Put(aKey, aNewValue), aDone => DropValue(aDone ? aOldValue : aNewValue, true));
            Custodians.Instance.SetDictEntry(mHolder.Owner, mHolder.PropertyName, this, aKey, aOldValue, aNewValue, mHolder.DictFlags);
            if (OwnsElements)
            {
                mHolder.EndDetach(aOldValue);
            }
        }

        private protected override bool RemoveEntry(TKey aKey)
        {
            TValue value = this[aKey];
            if (!MacroOrderManager.IsReplaying && !mHolder.MayRemove(value))
            {
                return false;
            }
            if (OwnsElements)
            {
                mHolder.BeginDetach(value);
            }
            RawRemove(aKey);
            mHolder.Record(() => Put(aKey, value), () => Remove(aKey), aDone => DropValue(value, aDone));
            Custodians.Instance.RemoveDictEntry(mHolder.Owner, mHolder.PropertyName, this, aKey, value, mHolder.DictFlags);
            if (OwnsElements)
            {
                mHolder.EndDetach(value);
            }
            return true;
        }

        private protected override void DisposeRemoved(TValue aValue)
        {
            if (!OwnsElements || !mHolder.IsRecording)
            {
                base.DisposeRemoved(aValue);
            }
        }

        private void Put(TKey aKey, TValue aValue)
        {
            this[aKey] = aValue;
        }

        private void DropValue(TValue aValue, bool aRemoved)
        {
            if (OwnsElements && aRemoved)
            {
                CollectionHolder.Drop(aValue, Values.Contains(aValue));
            }
        }
    }

    /// <summary>A dictionary property owning its model values (parent, chaining, disposal).</summary>
    public class CustodianObservableModelDictionary<TKey, TValue> : CustodianObservableDictionary<TKey, TValue>
    {
        public CustodianObservableModelDictionary(BaseModel aOwner, string aPropertyName)
            : base(aOwner, aPropertyName)
        {
        }

        internal override bool OwnsElements
        {
            get { return true; }
        }
    }
}
