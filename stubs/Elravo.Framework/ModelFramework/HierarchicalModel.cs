// Replacement of the maker's framework, written from this project's callers.
using System.Collections.Generic;
using System.ComponentModel;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Events;

namespace Elravo.ModelFramework
{
    /// <summary>Model with a parent and children; the parent keeps the models it owns.</summary>
    public abstract class HierarchicalModel : BaseModel, IHierarchicalModel, ILegacyHierarchicalModel, IModelWithParent, ICParent
    {
        private HierarchicalModel mParent;
        private CustodianObservableModelList<HierarchicalModel> mChildren;
        private readonly List<HierarchicalModel> mOwnedModels = new List<HierarchicalModel>();

        public HierarchicalModel Parent
        {
            get { return mParent; }
            set { Custodians.Instance.SettingValue(this, "Parent", mParent, value, SetParentCore); }
        }

        /// <summary>Property of the parent that holds this model (set by collections and owned properties).</summary>
        public string ParentPropertyName { get; internal set; }

        public virtual CustodianObservableModelList<HierarchicalModel> Children
        {
            get { return mChildren ?? (mChildren = new CustodianObservableModelList<HierarchicalModel>(this, "Children")); }
            set
            {
                mChildren = value;
                RaisePropertyChanged("Children");
            }
        }

        /// <summary>Models whose Parent is this model.</summary>
        internal IReadOnlyList<HierarchicalModel> OwnedModels
        {
            get { return mOwnedModels; }
        }

        public virtual IEnumerable<HierarchicalModel> GetPrimaryChildren()
        {
            return Children;
        }

        internal void SetParentCore(HierarchicalModel aParent)
        {
            mParent?.mOwnedModels.Remove(this);
            mParent = aParent;
            if (aParent != null && !aParent.mOwnedModels.Contains(this))
            {
                aParent.mOwnedModels.Add(this);
            }
        }

        public override void Dispose()
        {
            if (!mDisposed)
            {
                foreach (HierarchicalModel vChild in mOwnedModels.ToArray())
                {
                    vChild.Dispose();
                }
                mParent?.mOwnedModels.Remove(this);
                base.Dispose();
            }
        }
    }

    public abstract class BusinessModel : HierarchicalModel, IBusinessModel, IModelWithProjectPartition, ICProjectPartition, IModelChainedHandler, IModelUnchainingHandler, IModelDeletedHandler, IModelDeletingHandler, INotifyPropertyChanged, INotifyPropertyChanging
    {
    }
}
