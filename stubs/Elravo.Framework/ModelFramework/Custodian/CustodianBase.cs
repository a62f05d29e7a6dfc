// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Elravo.ModelFramework.Custodian
{
    /// <summary>Base of all custodians: the modes they work in and the states they skip.</summary>
    public abstract class CustodianBase
    {
        private readonly StringPropertyCacheMap mStringPropertyCache = new StringPropertyCacheMap();

        /// <summary>Modes besides normal editing in which the custodian runs.</summary>
        public List<CustodianModes> WorkingModes { get; protected set; } = new List<CustodianModes>();

        public List<CustodianStates> SkippedStates { get; protected set; } = new List<CustodianStates>();

        public CustodianStates State
        {
            get { return Custodians.Instance.CustodianState; }
        }

        /// <summary>Strings kept until the running order ends (null when unset).</summary>
        public StringPropertyCacheMap StringPropertyCache
        {
            get { return mStringPropertyCache; }
        }
    }

    public sealed class StringPropertyCacheMap
    {
        private readonly Dictionary<string, string> mValues = new Dictionary<string, string>();

        public string this[string aKey]
        {
            get { return mValues.TryGetValue(aKey, out string vValue) ? vValue : null; }
            set
            {
                if (value == null)
                {
                    mValues.Remove(aKey);
                }
                else
                {
                    mValues[aKey] = value;
                }
            }
        }

        internal void Clear()
        {
            mValues.Clear();
        }
    }

    /// <summary>Custodian that tells sorted hierarchy lists about children held outside Children.</summary>
    public abstract class NotifierCustodianBase<T> : CustodianBase, INotifierCustodian
    {
        public Dictionary<Type, Func<T, IEnumerable>> ChildrenGetters { get; } = new Dictionary<Type, Func<T, IEnumerable>>();

        public Dictionary<Type, Func<T, INotifyCollectionChanged>> ChildrenObservableListGetters { get; } = new Dictionary<Type, Func<T, INotifyCollectionChanged>>();

        protected void RaiseSortedListNotifier(object aItem, NotifyCollectionChangedAction aAction)
        {
            NotifierCustodians.RaiseSortedListNotified(aItem, aAction);
        }

        protected void InvokeComparedPropertyChanged(object aModel, string aPropertyName)
        {
            NotifierCustodians.RaiseComparedPropertyChanged(aModel, aPropertyName);
        }

        IEnumerable INotifierCustodian.GetChildren(object aModel)
        {
            Func<T, IEnumerable> vGetter = aModel is T vModel ? ChildrenGetters.Where(aEntry => aEntry.Key.IsInstanceOfType(aModel)).Select(aEntry => aEntry.Value).FirstOrDefault() : null;
            return vGetter?.Invoke((T)aModel);
        }

        INotifyCollectionChanged INotifierCustodian.GetObservableChildren(object aModel)
        {
            Func<T, INotifyCollectionChanged> vGetter = aModel is T ? ChildrenObservableListGetters.Where(aEntry => aEntry.Key.IsInstanceOfType(aModel)).Select(aEntry => aEntry.Value).FirstOrDefault() : null;
            return vGetter?.Invoke((T)aModel);
        }
    }

    internal interface INotifierCustodian
    {
        IEnumerable GetChildren(object aModel);
        INotifyCollectionChanged GetObservableChildren(object aModel);
    }

    /// <summary>Hub between the notifier custodians and the sorted hierarchy lists.</summary>
    internal static class NotifierCustodians
    {
        /// <summary>An item held outside Children was added or removed.</summary>
        internal static event Action<object, NotifyCollectionChangedAction> SortedListNotified;

        /// <summary>A property the sorted lists compare by has changed.</summary>
        internal static event Action<object, string> ComparedPropertyChanged;

        internal static void RaiseSortedListNotified(object aItem, NotifyCollectionChangedAction aAction)
        {
            SortedListNotified?.Invoke(aItem, aAction);
        }

        internal static void RaiseComparedPropertyChanged(object aModel, string aPropertyName)
        {
            ComparedPropertyChanged?.Invoke(aModel, aPropertyName);
        }

        /// <summary>Children of aModel that notifier custodians know besides Children.</summary>
        internal static IEnumerable<object> GetExtraChildren(object aModel)
        {
            return Custodians.Instance.AllInstances.OfType<INotifierCustodian>().Select(aC => aC.GetChildren(aModel)).Where(aL => aL != null).SelectMany(aL => aL.Cast<object>());
        }

        internal static IEnumerable<INotifyCollectionChanged> GetObservableChildren(object aModel)
        {
            return Custodians.Instance.AllInstances.OfType<INotifierCustodian>().Select(aC => aC.GetObservableChildren(aModel)).Where(aL => aL != null);
        }
    }

    /// <summary>Raises the alive and dependent properties of a model that holds an observable model reference.</summary>
    public abstract class ObservableModelReferenceCustodianBase : CustodianBase, ICustodianSetValue
    {
        private readonly Handler[] mHandlers;

        protected ObservableModelReferenceCustodianBase(params Handler[] aHandlers)
        {
            mHandlers = aHandlers ?? new Handler[0];
            WorkingModes = new List<CustodianModes> { CustodianModes.UndoRedo };
        }

        public void SetValue<TValueType>(INotifyPropertyChanged aTargetObject, string aPropertyName, string aParentPropertyName, TValueType aOldValue, TValueType aNewValue, CustodianPropertyFlag aFlags)
        {
            IPublicPropertyChangedRaiser vRaiser = aTargetObject as IPublicPropertyChangedRaiser;
            foreach (Handler vHandler in mHandlers.Where(aH => aH.ReferenceProperty == aPropertyName || aH.AliveChangedProperty == aPropertyName))
            {
                if (aOldValue is INotifyPropertyChanged vOld)
                {
                    vHandler.Detach(vOld);
                }
                if (aNewValue is INotifyPropertyChanged vNew)
                {
                    vHandler.Attach(vNew, vRaiser);
                }
                vHandler.Raise(vRaiser);
            }
        }

        public class Handler
        {
            private readonly Dictionary<INotifyPropertyChanged, IPublicPropertyChangedRaiser> mOwners = new Dictionary<INotifyPropertyChanged, IPublicPropertyChangedRaiser>();

            public Handler(string aReferenceProperty, string aAliveProperty, string aAliveChangedProperty, string aAliveRaisedProperty, string[] aDependentProperties)
            {
                ReferenceProperty = aReferenceProperty;
                AliveProperty = aAliveProperty;
                AliveChangedProperty = aAliveChangedProperty;
                AliveRaisedProperty = aAliveRaisedProperty;
                DependentProperties = aDependentProperties ?? new string[0];
            }

            public string ReferenceProperty { get; private set; }
            public string AliveProperty { get; private set; }
            public string AliveChangedProperty { get; private set; }
            public string AliveRaisedProperty { get; private set; }
            public string[] DependentProperties { get; private set; }

            internal void Attach(INotifyPropertyChanged aReference, IPublicPropertyChangedRaiser aOwner)
            {
                if (aOwner != null)
                {
                    mOwners[aReference] = aOwner;
                    aReference.PropertyChanged -= OnReferencePropertyChanged;
                    aReference.PropertyChanged += OnReferencePropertyChanged;
                }
            }

            internal void Detach(INotifyPropertyChanged aReference)
            {
                aReference.PropertyChanged -= OnReferencePropertyChanged;
                mOwners.Remove(aReference);
            }

            private void OnReferencePropertyChanged(object aSender, PropertyChangedEventArgs aArgs)
            {
                if (aArgs.PropertyName == "IsAlive" && mOwners.TryGetValue((INotifyPropertyChanged)aSender, out IPublicPropertyChangedRaiser vOwner))
                {
                    Raise(vOwner);
                }
            }

            internal void Raise(IPublicPropertyChangedRaiser aOwner)
            {
                if (aOwner == null)
                {
                    return;
                }
                foreach (string vProperty in new[] { AliveProperty, AliveRaisedProperty }.Concat(DependentProperties).Distinct().Where(aP => !string.IsNullOrEmpty(aP)))
                {
                    aOwner.PublicRaisePropertyChanged(vProperty);
                }
            }
        }
    }
}
