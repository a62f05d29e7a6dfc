// Replacement of the maker's framework, written from this project's callers: the owner's bookkeeping of its diagram items.
using Elravo.ModelFramework;
using Elravo.ModelFramework.Utils;

namespace Elravo.Wpf.Framework.Diagram.Model.Custodians
{
    public static class DiagramItemCustodian
    {
        public enum SyncDataType
        {
            Index,
            Layer
        }

        /// <summary>Writes the item's position among the owner's children (Index) or the folder below the owner it sits in (Layer, 0 = directly)
        /// into the owner's ChildrenInfos entry of the item.</summary>
        public static void SyncOwner(IModelWithChildrenInfos aOwner, IDiagramItem aItem, SyncDataType aKind)
        {
            HierarchicalModel owner = aOwner as HierarchicalModel;
            HierarchicalModel item = aItem as HierarchicalModel;
            if (owner == null || item == null)
            {
                return;
            }
            ModelReference<BusinessModel> key = new ModelReference<BusinessModel>(item.Id);
            ChildInfo old;
            aOwner.ChildrenInfos.TryGetValue(key, out old);
            ChildInfo info = new ChildInfo { Index = old != null ? old.Index : 0, LayerId = old != null ? old.LayerId : 0 };
            if (aKind == SyncDataType.Index)
            {
                info.Index = item.Parent != null ? item.Parent.Children.IndexOf(item) : -1;
            }
            else
            {
                HierarchicalModel layer = null;
                for (HierarchicalModel parent = item.Parent; parent != null && parent != owner; parent = parent.Parent)
                {
                    layer = parent;
                }
                info.LayerId = layer != null ? layer.Id : 0;
            }
            aOwner.DoInCustodianMode(o => o.ChildrenInfos[key] = info);
        }
    }
}
