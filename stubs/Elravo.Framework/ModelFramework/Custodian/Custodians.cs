// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Elravo.Tools.StaticUtils;
using ZalreZo.Manifests;

namespace Elravo.ModelFramework.Custodian
{
    /// <summary>The custodian engine: registry, dispatch by type and holder property, modes and states.</summary>
    public sealed class Custodians
    {
        private static readonly Custodians sInstance = new Custodians();

        private readonly List<KeyValuePair<Type, CustodianBase>> mRegistry = new List<KeyValuePair<Type, CustodianBase>>();
        private readonly Dictionary<Type, CustodianBase> mInstances = new Dictionary<Type, CustodianBase>();
        private readonly Dictionary<Type, CustodianBase[]> mCandidates = new Dictionary<Type, CustodianBase[]>();
        private readonly Dictionary<Tuple<Type, string>, CustodianBase[]> mAttached = new Dictionary<Tuple<Type, string>, CustodianBase[]>();
        private readonly List<CustodianModes> mModes = new List<CustodianModes>();
        private readonly List<CustodianStates> mStates = new List<CustodianStates>();
        private readonly List<BaseModel> mMaking = new List<BaseModel>();
        private readonly object mLock = new object();

        public static Custodians Instance
        {
            get { return sInstance; }
        }

        /// <summary>Mode of the outermost running operation.</summary>
        public CustodianModes GlobalMode
        {
            get { return mModes.Count == 0 ? CustodianModes.None : mModes[0]; }
        }

        /// <summary>Mode of the innermost running operation.</summary>
        public CustodianModes Mode
        {
            get { return mModes.Count == 0 ? CustodianModes.None : mModes[mModes.Count - 1]; }
        }

        public CustodianStates CustodianState
        {
            get { return mStates.Count == 0 ? CustodianStates.Runtime : mStates[mStates.Count - 1]; }
        }

        public bool InLoading
        {
            get { return mStates.Contains(CustodianStates.Loading); }
        }

        /// <summary>Receives every recorded change (set by the order manager).</summary>
        internal Action<IChangeRecord> Recorder { get; set; }

        #region Registry

        /// <summary>Instantiates every [Custodian] class of the assemblies once.</summary>
        internal void Register(IEnumerable<Assembly> aAssemblies)
        {
            lock (mLock)
            {
                foreach (Type vType in aAssemblies.SelectMany(GeneralUtils.GetLoadableTypes).Where(aT => !aT.IsAbstract && typeof(CustodianBase).IsAssignableFrom(aT))
                             .OrderBy(aT => aT.Assembly.GetName().Name, StringComparer.Ordinal).ThenBy(aT => aT.FullName, StringComparer.Ordinal))
                {
                    CustodianAttribute[] vAttributes = (CustodianAttribute[])vType.GetCustomAttributes(typeof(CustodianAttribute), false);
                    if (vAttributes.Length == 0 || mRegistry.Any(aEntry => aEntry.Value.GetType() == vType))
                    {
                        continue;
                    }
                    CustodianBase vCustodian = GetInstance(vType);
                    if (vCustodian != null)
                    {
                        foreach (CustodianAttribute vAttribute in vAttributes)
                        {
                            mRegistry.Add(new KeyValuePair<Type, CustodianBase>(vAttribute.TargetType, vCustodian));
                        }
                    }
                }
                mCandidates.Clear();
                mAttached.Clear();
            }
        }

        private CustodianBase GetInstance(Type aType)
        {
            lock (mLock)
            {
                if (!mInstances.TryGetValue(aType, out CustodianBase vCustodian))
                {
                    try
                    {
                        vCustodian = (CustodianBase)Activator.CreateInstance(aType, true);
                    }
                    catch (Exception vException)
                    {
                        ApplicationManifest.GetLogger().DumpException(vException, "Custodian {0} could not be created", aType.FullName);
                    }
                    mInstances[aType] = vCustodian;
                }
                return vCustodian;
            }
        }

        internal IEnumerable<CustodianBase> AllInstances
        {
            get { return mInstances.Values.Where(aC => aC != null); }
        }

        private CustodianBase[] GetCandidates(Type aTargetType)
        {
            lock (mLock)
            {
                if (!mCandidates.TryGetValue(aTargetType, out CustodianBase[] vResult))
                {
                    vResult = mRegistry.Where(aEntry => aEntry.Key.IsAssignableFrom(aTargetType)).Select(aEntry => aEntry.Value).Distinct().ToArray();
                    mCandidates[aTargetType] = vResult;
                }
                return vResult;
            }
        }

        /// <summary>Custodians named by [AttachedCustodian] on the holder property.</summary>
        private CustodianBase[] GetAttached(Type aOwnerType, string aPropertyName)
        {
            Tuple<Type, string> vKey = Tuple.Create(aOwnerType, aPropertyName);
            lock (mLock)
            {
                if (!mAttached.TryGetValue(vKey, out CustodianBase[] vResult))
                {
                    List<CustodianBase> vList = new List<CustodianBase>();
                    PropertyInfo vProperty = aOwnerType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).FirstOrDefault(aP => aP.Name == aPropertyName);
                    if (vProperty != null)
                    {
                        foreach (CustomAttributeData vData in vProperty.GetCustomAttributesData().Where(aD => aD.AttributeType.Name == "AttachedCustodianAttribute" && aD.ConstructorArguments.Count > 0))
                        {
                            object vArgument = vData.ConstructorArguments[0].Value;
                            Type vType = vArgument as Type ?? TypeInfoManager.ResolveTypeKey(vArgument as string);
                            CustodianBase vCustodian = vType != null && typeof(CustodianBase).IsAssignableFrom(vType) ? GetInstance(vType) : null;
                            if (vCustodian == null)
                            {
                                ApplicationManifest.GetLogger().Warning("Attached custodian {0} of {1}.{2} not found", vArgument, aOwnerType.Name, aPropertyName);
                            }
                            else if (!vList.Contains(vCustodian))
                            {
                                vList.Add(vCustodian);
                            }
                        }
                    }
                    vResult = vList.ToArray();
                    mAttached[vKey] = vResult;
                }
                return vResult;
            }
        }

        private bool IsActive(CustodianBase aCustodian)
        {
            if (GlobalMode == CustodianModes.Disabled)
            {
                return false;
            }
            if (Mode != CustodianModes.None && (aCustodian.WorkingModes == null || !aCustodian.WorkingModes.Contains(Mode)))
            {
                return false;
            }
            return aCustodian.SkippedStates == null || !aCustodian.SkippedStates.Contains(CustodianState);
        }

        /// <summary>Active custodians for an event on aTarget, each with its parent property name.</summary>
        private List<KeyValuePair<CustodianBase, string>> Collect(object aTarget, string aCollectionProperty = null)
        {
            List<KeyValuePair<CustodianBase, string>> vResult = new List<KeyValuePair<CustodianBase, string>>();
            if (aTarget == null)
            {
                return vResult;
            }
            Action<IEnumerable<CustodianBase>, string> vAdd = (aCustodians, aParentProperty) =>
            {
                foreach (CustodianBase vCustodian in aCustodians)
                {
                    if (IsActive(vCustodian) && !vResult.Any(aEntry => aEntry.Key == vCustodian))
                    {
                        vResult.Add(new KeyValuePair<CustodianBase, string>(vCustodian, aParentProperty));
                    }
                }
            };
            vAdd(GetCandidates(aTarget.GetType()), null);
            HierarchicalModel vModel = aTarget as HierarchicalModel;
            if (vModel?.Parent != null && vModel.ParentPropertyName != null)
            {
                vAdd(GetAttached(vModel.Parent.GetType(), vModel.ParentPropertyName), vModel.ParentPropertyName);
            }
            if (aCollectionProperty != null)
            {
                vAdd(GetAttached(aTarget.GetType(), aCollectionProperty), aCollectionProperty);
            }
            return vResult;
        }

        private IEnumerable<KeyValuePair<TInterface, string>> Hooks<TInterface>(object aTarget, string aCollectionProperty = null) where TInterface : class
        {
            return Collect(aTarget, aCollectionProperty).Where(aEntry => aEntry.Key is TInterface).Select(aEntry => new KeyValuePair<TInterface, string>(aEntry.Key as TInterface, aEntry.Value));
        }

        #endregion

        #region Modes and states

        internal IDisposable PushMode(CustodianModes aMode)
        {
            mModes.Add(aMode);
            return new Scope(() => mModes.RemoveAt(mModes.LastIndexOf(aMode)));
        }

        internal IDisposable PushState(CustodianStates aState)
        {
            mStates.Add(aState);
            return new Scope(() => mStates.RemoveAt(mStates.LastIndexOf(aState)));
        }

        /// <summary>Passes a change to the order manager (not during undo/redo replay).</summary>
        internal void Record(IChangeRecord aRecord)
        {
            if (Mode != CustodianModes.UndoRedo && CustodianState != CustodianStates.UndoRedo)
            {
                Recorder?.Invoke(aRecord);
            }
        }

        /// <summary>End of the outermost order: drops the custodians' string caches and pending unchaining vetoes.</summary>
        internal void OperationFinished()
        {
            foreach (CustodianBase vCustodian in AllInstances)
            {
                vCustodian.StringPropertyCache.Clear();
            }
            ModelRepository.Instance.ClearIgnoredUnchaining();
        }

        public static bool DoGracefully(Action aAction)
        {
            try
            {
                aAction();
                return true;
            }
            catch (Exception vException)
            {
                ApplicationManifest.GetLogger().DumpException(vException);
                return false;
            }
        }

        #endregion

        #region Properties

        public void SettingValue<T>(PropertyChangedNotifier aModel, string aPropertyName, T aOldValue, T aNewValue, Action<T> aSetter, CustodianPropertyFlag aFlags = CustodianPropertyFlag.None)
        {
            SetCore(aModel, aPropertyName, aOldValue, aNewValue, aSetter, aFlags, out T vApplied);
        }

        public void SettingValue<T>(PropertyChangedNotifier aModel, string aPropertyName, ref T aField, T aNewValue, Action<T> aSetter, CustodianPropertyFlag aFlags = CustodianPropertyFlag.None)
        {
            if (SetCore(aModel, aPropertyName, aField, aNewValue, aSetter, aFlags, out T vApplied))
            {
                aField = vApplied;
            }
        }

        public void SettingValue<T>(PropertyChangedNotifier aModel, Expression<Func<T>> aProperty, T aOldValue, T aNewValue, Action<T> aSetter, CustodianPropertyFlag aFlags = CustodianPropertyFlag.None)
        {
            SetCore(aModel, PropertyChangedNotifier.GetPropertyName(aProperty), aOldValue, aNewValue, aSetter, aFlags, out T vApplied);
        }

        /// <summary>Announces a change of a calculated property (no custodians, no undo).</summary>
        public void SettingCalculatedValue<T>(PropertyChangedNotifier aModel, string aPropertyName)
        {
            aModel.DoRaisePropertyChanged(aPropertyName);
        }

        private bool SetCore<T>(PropertyChangedNotifier aModel, string aPropertyName, T aOldValue, T aNewValue, Action<T> aSetter, CustodianPropertyFlag aFlags, out T aApplied)
        {
            aApplied = aNewValue;
            if (Equals(aOldValue, aNewValue))
            {
                return false;
            }
            List<KeyValuePair<CustodianBase, string>> vCustodians = Collect(aModel);
            foreach (KeyValuePair<CustodianBase, string> vEntry in vCustodians)
            {
                if (vEntry.Key is ICustodianSettingValue vHook && !mMaking.Contains(aModel) && vHook.SettingValue(aModel, aPropertyName, vEntry.Value, aOldValue, ref aApplied, aFlags) == CustodianResult.Skip)
                {
                    return false;
                }
            }
            if (Equals(aOldValue, aApplied))
            {
                return false;
            }
            aModel.DoRaisePropertyChanging(aPropertyName);
            aSetter?.Invoke(aApplied);
            if ((aFlags & CustodianPropertyFlag.Transient) == 0)
            {
                Record(new PropertyChangeRecord<T>(aModel, aPropertyName, aOldValue, aApplied, aSetter, aFlags));
            }
            AdoptOwnedModels(aModel as HierarchicalModel, aPropertyName, aOldValue, aApplied);
            aModel.DoRaisePropertyChanged(aPropertyName);
            foreach (KeyValuePair<CustodianBase, string> vEntry in Collect(aModel))
            {
                (vEntry.Key as ICustodianSetValue)?.SetValue(aModel, aPropertyName, vEntry.Value, aOldValue, aApplied, aFlags);
            }
            return true;
        }

        /// <summary>A model held in a property of its parent knows that property and shares the parent's chaining; a model without a parent is owned by the property it is set into, whatever flags the setter passes.</summary>
        private static void AdoptOwnedModels(HierarchicalModel aOwner, string aPropertyName, object aOldValue, object aNewValue)
        {
            if (aOwner == null || aPropertyName == "Parent")
            {
                return;
            }
            if (aOldValue is HierarchicalModel vOld && vOld.Parent == aOwner && vOld.ParentPropertyName == aPropertyName && ModelRepository.Instance.IsChained(aOwner))
            {
                ModelRepository.Instance.Unchaining(vOld);
                ModelRepository.Instance.UnchainingFinished(vOld);
            }
            if (aNewValue is HierarchicalModel vNew && (vNew.Parent == aOwner || vNew.Parent == null))
            {
                if (vNew.Parent != aOwner)
                {
                    vNew.SetParentCore(aOwner);
                }
                vNew.ParentPropertyName = aPropertyName;
                if (ModelRepository.Instance.IsChained(aOwner))
                {
                    ModelRepository.Instance.ChainingFinished(vNew);
                }
            }
        }

        #endregion

        #region Collections

        /// <summary>Asks the custodians before an element is removed; false = vetoed.</summary>
        internal bool RemovingElement<T>(object aOwner, string aPropertyName, IList<T> aCollection, T aValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            foreach (KeyValuePair<ICustodianRemovingElement, string> vHook in Hooks<ICustodianRemovingElement>(aOwner, aPropertyName))
            {
                if (vHook.Key.RemovingElement(aOwner, aPropertyName, vHook.Value, aCollection, aValue, aIndex, aFlags) == CustodianResult.Skip)
                {
                    return false;
                }
            }
            return true;
        }

        internal void AddElement<T>(object aOwner, string aPropertyName, IList<T> aCollection, T aValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            foreach (KeyValuePair<ICustodianAddElement, string> vHook in Hooks<ICustodianAddElement>(aOwner, aPropertyName))
            {
                vHook.Key.AddElement(aOwner, aPropertyName, vHook.Value, aCollection, aValue, aIndex, aFlags);
            }
        }

        internal void RemoveElement<T>(object aOwner, string aPropertyName, IList<T> aCollection, T aValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            foreach (KeyValuePair<ICustodianRemoveElement, string> vHook in Hooks<ICustodianRemoveElement>(aOwner, aPropertyName))
            {
                vHook.Key.RemoveElement(aOwner, aPropertyName, vHook.Value, aCollection, aValue, aIndex, aFlags);
            }
        }

        internal void SetElement<T>(object aOwner, string aPropertyName, IList<T> aCollection, T aOldValue, T aNewValue, int aIndex, CustodianListCollectionFlag aFlags)
        {
            foreach (KeyValuePair<ICustodianSetElement, string> vHook in Hooks<ICustodianSetElement>(aOwner, aPropertyName))
            {
                vHook.Key.SetElement(aOwner, aPropertyName, vHook.Value, aCollection, aOldValue, aNewValue, aIndex, aFlags);
            }
        }

        internal void AddDictEntry<TKey, TValue>(object aOwner, string aPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue, CustodianDictionaryFlag aFlags)
        {
            foreach (KeyValuePair<ICustodianAddDictEntry, string> vHook in Hooks<ICustodianAddDictEntry>(aOwner, aPropertyName))
            {
                vHook.Key.AddDictEntry(aOwner, aPropertyName, vHook.Value, aDict, aKey, aValue, aFlags);
            }
        }

        internal void SetDictEntry<TKey, TValue>(object aOwner, string aPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aOldValue, TValue aNewValue, CustodianDictionaryFlag aFlags)
        {
            foreach (KeyValuePair<ICustodianSetDictEntry, string> vHook in Hooks<ICustodianSetDictEntry>(aOwner, aPropertyName))
            {
                vHook.Key.SetDictEntry(aOwner, aPropertyName, vHook.Value, aDict, aKey, aOldValue, aNewValue, aFlags);
            }
        }

        internal void RemoveDictEntry<TKey, TValue>(object aOwner, string aPropertyName, IDictionary<TKey, TValue> aDict, TKey aKey, TValue aValue, CustodianDictionaryFlag aFlags)
        {
            foreach (KeyValuePair<ICustodianRemoveDictEntry, string> vHook in Hooks<ICustodianRemoveDictEntry>(aOwner, aPropertyName))
            {
                vHook.Key.RemoveDictEntry(aOwner, aPropertyName, vHook.Value, aDict, aKey, aValue, aFlags);
            }
        }

        #endregion

        #region Creation and activation

        /// <summary>Lets the custodians give a model being made its first values; these are not checked as values of a live model are (the model is checked when it is placed).</summary>
        internal void CreateCandidate(BaseModel aModel, IModelBase aParent)
        {
            mMaking.Add(aModel);
            using (new Scope(() => mMaking.Remove(aModel)))
            {
                foreach (KeyValuePair<ICustodianCreateCandidate, string> vHook in Hooks<ICustodianCreateCandidate>(aModel))
                {
                    vHook.Key.CreateCandidate(aModel, aParent);
                }
            }
        }

        /// <summary>Lets the custodians of the model initialise a newly placed model.</summary>
        public void ActivateModel(BaseModel aModel)
        {
            using (PushState(CustodianStates.Activate))
            {
                foreach (KeyValuePair<ICustodianActivateModel, string> vHook in Hooks<ICustodianActivateModel>(aModel))
                {
                    vHook.Key.ActivateModel(aModel);
                }
            }
        }

        public void ResolveSensitiveModelReferences(BaseModel aModel)
        {
            foreach (KeyValuePair<ICustodianResolveSensitiveModelReferences, string> vHook in Hooks<ICustodianResolveSensitiveModelReferences>(aModel))
            {
                vHook.Key.ResolveSensitiveModelReferences(aModel);
            }
        }

        #endregion

        private sealed class Scope : IDisposable
        {
            private Action mEnd;

            public Scope(Action aEnd)
            {
                mEnd = aEnd;
            }

            public void Dispose()
            {
                mEnd?.Invoke();
                mEnd = null;
            }
        }

        /// <summary>Undo/redo record of one property set; replays through the custodian path.</summary>
        private sealed class PropertyChangeRecord<T> : IChangeRecord
        {
            private readonly PropertyChangedNotifier mModel;
            private readonly string mPropertyName;
            private readonly T mOldValue;
            private readonly T mNewValue;
            private readonly Action<T> mSetter;
            private readonly CustodianPropertyFlag mFlags;

            public PropertyChangeRecord(PropertyChangedNotifier aModel, string aPropertyName, T aOldValue, T aNewValue, Action<T> aSetter, CustodianPropertyFlag aFlags)
            {
                mModel = aModel;
                mPropertyName = aPropertyName;
                mOldValue = aOldValue;
                mNewValue = aNewValue;
                mSetter = aSetter;
                mFlags = aFlags;
            }

            public void Undo()
            {
                Instance.SettingValue(mModel, mPropertyName, mNewValue, mOldValue, mSetter, mFlags);
            }

            public void Redo()
            {
                Instance.SettingValue(mModel, mPropertyName, mOldValue, mNewValue, mSetter, mFlags);
            }
        }
    }
}
