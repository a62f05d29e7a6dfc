// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Chunk;
using Elravo.ModelFramework.MacroOrder;

namespace Elravo.Wpf.Framework.Commands
{
    /// <summary>An order that runs a wrapped action; the changes it makes are its undo records.</summary>
    public class WrappingOrder : IOrder, IMacroOrderContext
    {
        private readonly Action mWrappedAction;

        /// <summary>An order recording into aStorageChunk.</summary>
        public WrappingOrder(HierarchicalChunk aStorageChunk)
        {
            Chunk = aStorageChunk ?? new HierarchicalChunk();
            IsPersistencyRelevant = true;
        }

        /// <param name="aCaptionLid">localized caption id</param>
        /// <param name="aWaitCursor">show a wait cursor (no UI here)</param>
        /// <param name="aIsPersistencyRelevant">the order changes persistent data (moves away from the checkpoint)</param>
        /// <param name="aUseChildrenHistories">nested orders keep separate histories (they are merged here)</param>
        /// <param name="aWrappedAction">the work of the order</param>
        /// <param name="aDummy">only distinguishes the constructor</param>
        public WrappingOrder(string aCaptionLid, bool aWaitCursor, bool aIsPersistencyRelevant, bool aUseChildrenHistories, Action aWrappedAction, bool aDummy)
            : this(new HierarchicalChunk())
        {
            CaptionLid = aCaptionLid;
            IsPersistencyRelevant = aIsPersistencyRelevant;
            mWrappedAction = aWrappedAction;
        }

        internal string CaptionLid { get; }
        internal bool IsPersistencyRelevant { get; }
        internal HierarchicalChunk Chunk { get; }

        void IOrder.CreateOrder(List<BusinessModel> aSelectedItems, HierarchicalModel aTargetModel)
        {
            throw new NotSupportedException("A wrapping order gets its work from its constructor.");
        }

        public virtual void Execute()
        {
            mWrappedAction?.Invoke();
        }
    }

    /// <summary>A wrapping order that the active side stack may take.</summary>
    public class SideStackWrappingOrder : WrappingOrder
    {
        public SideStackWrappingOrder(HierarchicalChunk aStorageChunk)
            : base(aStorageChunk)
        {
        }

        public SideStackWrappingOrder(string aCaptionLid, bool aWaitCursor, bool aIsPersistencyRelevant, bool aUseChildrenHistories, Action aWrappedAction, bool aDummy)
            : base(aCaptionLid, aWaitCursor, aIsPersistencyRelevant, aUseChildrenHistories, aWrappedAction, aDummy)
        {
        }
    }

    /// <summary>Runs wrapped actions as orders, routed to another executer when one is set.</summary>
    public interface IWrappedExecuter
    {
        void Do(BusinessModel aTargetObject, string aCaptionLid, Action aAction);
        void Do(BusinessModel aTargetObject, string aCaptionLid, bool aWaitCursor, bool aIsPersistencyRelevant, Action aAction);
    }

    public static class WrappingOrderTransaction
    {
        [ThreadStatic]
        private static bool sInExecuter;

        /// <summary>When set, top-level wrapped transactions are handed to it (e.g. an edit session).</summary>
        public static IWrappedExecuter CurrentExecuter { get; set; }

        /// <summary>Runs aAction as one order of type TOrder (created with the six-argument constructor).</summary>
        internal static void Run<TOrder>(BusinessModel aTarget, string aCaptionLid, bool aWaitCursor, bool aIsPersistencyRelevant,
            bool aUseChildrenHistories, Action aAction, bool aViaExecuter = true) where TOrder : WrappingOrder
        {
            var manager = OrderManager.Instance;
            if (manager.IsOrderOpen || MacroOrderManager.IsOccluded)
            {
                aAction();
                return;
            }
            var executer = CurrentExecuter;
            if (executer != null && aViaExecuter && !sInExecuter)
            {
                sInExecuter = true;
                try
                {
                    executer.Do(aTarget, aCaptionLid, aWaitCursor, aIsPersistencyRelevant, aAction);
                }
                finally
                {
                    sInExecuter = false;
                }
                return;
            }
            var order = (TOrder)Activator.CreateInstance(typeof(TOrder), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { aCaptionLid, aWaitCursor, aIsPersistencyRelevant, aUseChildrenHistories, aAction, false }, null);
            manager.Execute(order, order.Chunk, order.IsPersistencyRelevant);
        }
    }

    /// <summary>Wrapped transactions with the order type TOrder.</summary>
    public static class GWrappingOrderTransaction<TOrder> where TOrder : WrappingOrder
    {
        public static void Do(BusinessModel aTarget, string aCaptionLid, Action aAction)
        {
            WrappingOrderTransaction.Run<TOrder>(aTarget, aCaptionLid, false, true, false, aAction);
        }

        public static void Do(BusinessModel aTarget, string aCaptionLid, bool aWaitCursor, bool aIsPersistencyRelevant, Action aAction)
        {
            WrappingOrderTransaction.Run<TOrder>(aTarget, aCaptionLid, aWaitCursor, aIsPersistencyRelevant, false, aAction);
        }

        public static void Do(BusinessModel aTarget, string aCaptionLid, bool aWaitCursor, bool aIsPersistencyRelevant, bool aUseChildrenHistories, Action aAction)
        {
            WrappingOrderTransaction.Run<TOrder>(aTarget, aCaptionLid, aWaitCursor, aIsPersistencyRelevant, aUseChildrenHistories, aAction);
        }
    }

    /// <summary>A wrapped transaction prepared in the constructor and run by <see cref="Finish"/>; the active side stack may take its order.</summary>
    public class SideStackWrappingOrderTransaction<TOrder> where TOrder : WrappingOrder
    {
        private readonly BusinessModel mTarget;
        private readonly string mCaptionLid;
        private readonly bool mWaitCursor;
        private readonly bool mIsPersistencyRelevant;
        private Action mAction;

        public SideStackWrappingOrderTransaction(BusinessModel aTarget, string aCaptionLid, bool aWaitCursor, bool aIsPersistencyRelevant, Action aAction, bool aDummy)
        {
            mTarget = aTarget;
            mCaptionLid = aCaptionLid;
            mWaitCursor = aWaitCursor;
            mIsPersistencyRelevant = aIsPersistencyRelevant;
            mAction = aAction;
        }

        /// <summary>Runs the transaction once.</summary>
        public void Finish()
        {
            var action = mAction;
            mAction = null;
            if (action != null)
            {
                WrappingOrderTransaction.Run<TOrder>(mTarget, mCaptionLid, mWaitCursor, mIsPersistencyRelevant, false, action, false);
            }
        }
    }

    /// <summary>Runs a prepared order as one transaction.</summary>
    public static class SimpleTransaction<TOrder> where TOrder : class, IOrder
    {
        public static void Do(TOrder aOrder)
        {
            var wrapping = aOrder as WrappingOrder;
            OrderManager.Instance.Execute(aOrder, wrapping != null ? wrapping.Chunk : new HierarchicalChunk(), wrapping == null || wrapping.IsPersistencyRelevant);
        }
    }
}
