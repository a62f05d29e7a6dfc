// Replacement of the maker's framework, written from this project's callers.
using System;
using System.ComponentModel;

namespace Elravo.ModelFramework
{
    /// <summary>Reference to a model by id; resolved through the repository, equal by id.</summary>
    public class ModelReference<T> where T : BaseModel
    {
        private readonly ulong mId;

        public ModelReference()
        {
        }

        public ModelReference(ulong aId)
        {
            mId = aId;
        }

        public ModelReference(T aModel)
        {
            mId = aModel == null ? 0 : aModel.Id;
        }

        public ulong Id
        {
            get { return mId; }
        }

        /// <summary>The referenced model, or null when unknown or disposed.</summary>
        public T Model
        {
            get { return ModelRepository.Instance.GetModel<T>(mId); }
        }

        public BaseModel BaseModel
        {
            get { return Model; }
        }

        /// <summary>The model exists and is chained.</summary>
        public bool IsAlive
        {
            get
            {
                T vModel = Model;
                return vModel != null && ModelRepository.Instance.IsChained(vModel);
            }
        }

        public override bool Equals(object aOther)
        {
            return aOther is ModelReference<T> vOther && vOther.mId == mId;
        }

        public override int GetHashCode()
        {
            return mId.GetHashCode();
        }

        public override string ToString()
        {
            return typeof(T).Name + "#" + mId;
        }
    }

    /// <summary>Model reference that keeps the target's display name and reports alive changes.</summary>
    public class ObservableModelReferenceCachingDisplayname<T> : ModelReference<T>, INotifyPropertyChanged, IDisposable where T : BaseModel
    {
        private BaseModel mWatched;
        private bool mDisposed;

        public ObservableModelReferenceCachingDisplayname()
        {
        }

        protected ObservableModelReferenceCachingDisplayname(ulong aId)
            : base(aId)
        {
            Watch();
        }

        protected ObservableModelReferenceCachingDisplayname(T aModel)
            : base(aModel)
        {
            Watch();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string CachedDisplayName { get; private set; }

        private void Watch()
        {
            if (Id == 0)
            {
                return;
            }
            ModelRepository.Instance.ChainStateChanged += OnChainStateChanged;
            Attach(Model);
        }

        private void Attach(BaseModel aModel)
        {
            if (aModel == null || aModel == mWatched)
            {
                return;
            }
            Detach();
            mWatched = aModel;
            mWatched.PropertyChanged += OnModelPropertyChanged;
            CachedDisplayName = mWatched.DisplayName;
        }

        private void Detach()
        {
            if (mWatched != null)
            {
                mWatched.PropertyChanged -= OnModelPropertyChanged;
                mWatched = null;
            }
        }

        private void OnChainStateChanged(BaseModel aModel, bool aChained)
        {
            if (aModel.Id == Id)
            {
                if (aChained)
                {
                    Attach(aModel);
                }
                Raise("IsAlive");
            }
        }

        private void OnModelPropertyChanged(object aSender, PropertyChangedEventArgs aArgs)
        {
            if (aArgs.PropertyName == "DisplayName" && IsAlive)
            {
                CachedDisplayName = mWatched.DisplayName;
                Raise("CachedDisplayName");
            }
        }

        private void Raise(string aPropertyName)
        {
            if (!mDisposed)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aPropertyName));
            }
        }

        public void Dispose()
        {
            if (!mDisposed)
            {
                mDisposed = true;
                ModelRepository.Instance.ChainStateChanged -= OnChainStateChanged;
                Detach();
            }
        }
    }

    public class ObservableModelReferenceCachingDisplaynameAndType<T> : ObservableModelReferenceCachingDisplayname<T> where T : BaseModel
    {
        public ObservableModelReferenceCachingDisplaynameAndType()
        {
        }

        public ObservableModelReferenceCachingDisplaynameAndType(T aModel)
            : base(aModel)
        {
        }

        public ObservableModelReferenceCachingDisplaynameAndType(ulong aId)
            : base(aId)
        {
        }
    }

    public class ObservablePinReference : ObservableModelReferenceCachingDisplaynameAndType<Pin>
    {
        public ObservablePinReference()
        {
        }

        public ObservablePinReference(Pin aPin)
            : base(aPin)
        {
        }
    }
}
