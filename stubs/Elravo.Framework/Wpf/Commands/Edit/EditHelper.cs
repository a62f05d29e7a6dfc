// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Locking;

namespace Elravo.Wpf.Framework.Commands.Edit
{
    /// <summary>Checks and helpers of the editor's create and move operations.</summary>
    public sealed class EditHelper
    {
        public static EditHelper Instance { get; } = new EditHelper();

        /// <summary>A model of aType may be created below aTarget: the target is alive and acquired, the type a concrete business model.</summary>
        public bool IsCreatingAllowed(BusinessModel aTarget, Type aType)
        {
            return IsEditable(aTarget) && aType != null && typeof(BusinessModel).IsAssignableFrom(aType) && !aType.IsAbstract;
        }

        /// <summary>aItems may move below aTarget: all are alive and acquired and none contains the target.</summary>
        public bool IsRelocatingAllowed(BusinessModel aTarget, List<BusinessModel> aItems)
        {
            return IsEditable(aTarget) && aItems != null && aItems.All(item => IsEditable(item) && !IsAncestorOrSelf(item, aTarget));
        }

        /// <summary>Moves aItems into the children of aTarget in one transaction, calling aIntermediateAction for each moved item.</summary>
        public bool TryToRelocate(List<BusinessModel> aItems, BusinessModel aTarget, Action<BusinessModel> aIntermediateAction)
        {
            if (!IsRelocatingAllowed(aTarget, aItems))
            {
                return false;
            }
            GWrappingOrderTransaction<RelocateOrder>.Do(aTarget, "Elravo.WpfFramework.Orders.Relocate.Caption", () => RelocateOrder.Relocate(aItems, aTarget, aIntermediateAction));
            return true;
        }

        /// <summary>Tree order: parents before children, siblings by index.</summary>
        public static int CompareForTreeViewBasic(BusinessModel aLeft, BusinessModel aRight)
        {
            var left = TreePath(aLeft);
            var right = TreePath(aRight);
            for (int i = 0; i < Math.Min(left.Count, right.Count); i++)
            {
                int result = left[i].CompareTo(right[i]);
                if (result != 0)
                {
                    return result;
                }
            }
            return left.Count.CompareTo(right.Count);
        }

        public string GetDefaultTechnicalName(BaseModel aModel)
        {
            return CustodianHelpers.MakeValidTechnicalIdentifier(aModel.GetType().Name);
        }

        private static bool IsEditable(BusinessModel aModel)
        {
            return aModel != null && aModel.IsSane && LockManager.Instance.IsAcquired(aModel);
        }

        private static bool IsAncestorOrSelf(HierarchicalModel aModel, HierarchicalModel aOther)
        {
            for (var m = aOther; m != null; m = m.Parent)
            {
                if (m == aModel)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Root id, then the child index of each step down to the model.</summary>
        private static List<long> TreePath(HierarchicalModel aModel)
        {
            var path = new List<long>();
            var m = aModel;
            for (; m?.Parent != null; m = m.Parent)
            {
                var children = m.Parent.Children;
                path.Insert(0, children != null ? children.IndexOf(m) : -1);
            }
            path.Insert(0, m != null ? (long)m.Id : -1);
            return path;
        }
    }

    /// <summary>The order of a relocation; removals and insertions made while it runs are moves, not deletions.</summary>
    public class RelocateOrder : WrappingOrder
    {
        private static int sRelocating;

        public RelocateOrder(string aCaptionLid, bool aWaitCursor, bool aIsPersistencyRelevant, bool aUseChildrenHistories, Action aWrappedAction, bool aDummy)
            : base(aCaptionLid, aWaitCursor, aIsPersistencyRelevant, aUseChildrenHistories, aWrappedAction, aDummy)
        {
        }

        public static bool IsRelocating
        {
            get { return sRelocating > 0; }
        }

        internal static void Relocate(List<BusinessModel> aItems, BusinessModel aTarget, Action<BusinessModel> aIntermediateAction)
        {
            sRelocating++;
            try
            {
                foreach (var item in aItems)
                {
                    if (item.Parent != aTarget)
                    {
                        item.Parent?.Children?.Remove(item);
                        aTarget.Children.Add(item);
                    }
                    aIntermediateAction?.Invoke(item);
                }
            }
            finally
            {
                sRelocating--;
            }
        }
    }

    /// <summary>Where the user asked to create a model.</summary>
    public class UiCreationInfo
    {
        public UiCreationInfo(Point aPosition)
        {
            Position = aPosition;
        }

        public Point Position { get; }
    }

    public static class CreateBusinessModelTransaction
    {
        /// <summary>Makes a T below aParent, adds it to its children, places it at the creation point and activates it.</summary>
        /// <param name="performCreationAction">run the UI's creation action (inline rename; there is no UI here)</param>
        public static T CreateModel<T>(HierarchicalModel aParent, bool performCreationAction, UiCreationInfo creationInfo) where T : BusinessModel
        {
            T result = null;
            GWrappingOrderTransaction<WrappingOrder>.Do(aParent as BusinessModel, "Elravo.WpfFramework.Orders.Create.Caption", () =>
            {
                result = ModelGenerator.Make<T>(aParent);
                aParent.Children.Add(result);
                var item = result as DiagramItem;
                if (item != null && creationInfo != null)
                {
                    item.Position = creationInfo.Position;
                }
                Custodians.Instance.ActivateModel(result);
            });
            return result;
        }
    }
}
