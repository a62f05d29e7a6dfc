// Replacement of the maker's framework, written from this project's callers.
using System;
using Elravo.Localization;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.ProjectPartitioning;
using Elravo.ModelFramework.Schema;
using Elravo.ModelFramework.Utils;
using Elravo.Tools.IDs;
using Elravo.Tools.StaticUtils;
using System.Windows.Threading;
using ZalreZo.Manifests;

namespace Elravo.ModelFramework
{
    /// <summary>Root of all models: id, repository registration, display name, schema, dispose.</summary>
    public abstract class BaseModel : PropertyChangedNotifier, IDisposable, IBaseModelBase, IModelBase, IPublicPropertyChangedRaiser, IQueryableModel, Schema.IQueryable, IContract
    {
        private ulong mId;
        private string mDisplayName = string.Empty;
        private static readonly ModelReference<ProjPartitionModel> sNoPartition = new ModelReference<ProjPartitionModel>();
        private ModelReference<ProjPartitionModel> mProjectPartition;
        protected bool mDisposed;

        protected BaseModel()
        {
            mId = CreateNewId();
            ModelRepository.Instance.Register(this);
        }

        public ulong Id
        {
            get { return mId; }
            set
            {
                if (mId != value)
                {
                    ulong vOld = mId;
                    mId = value;
                    ModelRepository.Instance.ReKey(this, vOld);
                }
            }
        }

        public static TypeInfo StaticTypeInfo
        {
            get { return TypeInfoManager.GetTypeInfo(typeof(BaseModel)); }
        }

        public virtual TypeInfo TypeInfo
        {
            get { return TypeInfoManager.GetTypeInfo(GetType()); }
        }

        public virtual IClassSchema ClassSchema
        {
            get { return SchemaRegistry.Instance.GetClassSchema(GetType()); }
        }

        /// <summary>Interface schema of the holder contract (ICParent).</summary>
        public virtual IInterfaceSchema ParentInterfaceSchema
        {
            get { return SchemaRegistry.Instance.GetInterfaceSchema(typeof(ICParent)); }
        }

        public virtual string DisplayName
        {
            get { return mDisplayName; }
            set { Custodians.Instance.SettingValue(this, "DisplayName", mDisplayName, value, aVal => mDisplayName = aVal); }
        }

        public virtual IMultiLanguageText DisplayNameMultiLanguageText
        {
            get { return LocalizationHelper.Instance?.GetMultiLanguageText(this, "DisplayName"); }
        }

        public virtual bool UseStaticId { get; protected set; }

        /// <summary>True while the model is reachable from a root (see ModelRepository).</summary>
        public virtual bool IsChained
        {
            get { return ModelRepository.Instance.IsChained(this); }
        }

        /// <summary>Not disposed and its parent chain reaches a project root or a transient root.</summary>
        public bool IsSane
        {
            get
            {
                for (BaseModel vModel = this; vModel != null; vModel = (vModel as HierarchicalModel)?.Parent)
                {
                    if (vModel.mDisposed)
                    {
                        return false;
                    }
                    if (vModel is IProjectRoot || vModel is ITransientRoot)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsOrphan
        {
            get { return (this as HierarchicalModel)?.Parent == null && !(this is IProjectRoot) && !(this is ITransientRoot); }
        }

        internal bool IsDisposed
        {
            get { return mDisposed; }
        }

        public virtual ModelReference<ProjPartitionModel> ProjectPartition
        {
            get { return mProjectPartition ?? (this as HierarchicalModel)?.Parent?.ProjectPartition ?? sNoPartition; }
            set
            {
                Custodians.Instance.SettingValue(this, "ProjectPartition", mProjectPartition, value, aVal =>
                {
                    OnPartitionChanging();
                    mProjectPartition = aVal;
                    OnPartitionChanged();
                });
            }
        }

        /// <summary>New runtime id of a persistent model.</summary>
        public virtual ulong CreateNewId()
        {
            return InstanceIdManager.MapPermanentGuid(Guid.NewGuid());
        }

        /// <summary>Called by the repository when the model has been chained.</summary>
        public virtual void InvokeModelChained()
        {
            RaisePropertyChanged("IsChained");
        }

        protected virtual void OnPartitionChanging()
        {
        }

        protected virtual void OnPartitionChanged()
        {
        }

        internal void NotifyChained(bool aChained)
        {
            OnPartitionChanging();
            if (aChained)
            {
                OnPartitionChanged();
                InvokeModelChained();
            }
        }

        public void PublicRaisePropertyChanged(string aPropertyName)
        {
            RaisePropertyChanged(aPropertyName);
        }

        /// <summary>Raises on the UI thread (inline when no UI loop runs); errors are logged.</summary>
        public void PublicRaiseSafePropertyChanged(string aPropertyName)
        {
            ApplicationManifest.InvokeUiDispatcher(() => Custodians.DoGracefully(() => RaisePropertyChanged(aPropertyName)), DispatcherPriority.Send);
        }

        internal override void DoRaisePropertyChanged(string aPropertyName)
        {
            if (!mDisposed)
            {
                base.DoRaisePropertyChanged(aPropertyName);
            }
        }

        internal override void DoRaisePropertyChanging(string aPropertyName)
        {
            if (!mDisposed)
            {
                base.DoRaisePropertyChanging(aPropertyName);
            }
        }

        public virtual void Dispose()
        {
            if (!mDisposed)
            {
                mDisposed = true;
                ModelRepository.Instance.Unregister(this);
            }
        }

        public override string ToString()
        {
            return GetType().Name + " " + Id;
        }
    }
}
