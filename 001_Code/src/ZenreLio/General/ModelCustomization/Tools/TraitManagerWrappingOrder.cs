using System;
using System.Collections.Generic;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Chunk;
using Elravo.ModelFramework.Custodian;
using Elravo.ModelFramework.Utils;
using ZalreZo.Data;
using ZalreZo.StaticUtils;
using Elravo.Wpf.Framework.Commands;


namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Wrapping order that opens and closes a chunk storage and calls the wrapped action.
    /// </summary>
    public class TraitManagerWrappingOrder : SideStackWrappingOrder
    {
        #region Methods

        /// <summary>
        /// Creates wrapping order which opens a chunk storage for you.
        /// </summary>
        /// <param name="aStorageChunk">the chunk in which to store business changes</param>
        public TraitManagerWrappingOrder(HierarchicalChunk aStorageChunk) 
          : base (aStorageChunk)
        {
            // VOID
        }

        /// <summary>
        /// Creates wrapping order with another wrapped action.
        /// </summary>
        /// <param name="aCaptionLId">localized caption id</param>
        /// <param name="aWaitMouseCursor">determines whether the Wait Mouse Cursor is displayed during the experimental order.</param>
        /// <param name="aIsPersistencyRelevant">determines if the executed order is persistency relevant</param>
        /// <param name="aUseChildrenHistories">determines if following orders should create and use separate children histories</param>
        /// <param name="aWrappedAction">the action to invoke between opening and closing the business or misc changes list</param>
        /// <param name="aDummy">parameter only needed to resolve compiler error caused by automatically generated constructors in derived classes.</param>
        public TraitManagerWrappingOrder(string aCaptionLId, bool aWaitMouseCursor, bool aIsPersistencyRelevant, bool aUseChildrenHistories, 
            Action aWrappedAction, bool aDummy) 
          : base(aCaptionLId, aWaitMouseCursor, true, false, aWrappedAction, aDummy)
        {
            // VOID
        }

        #endregion
    }

    /// <summary>
    /// TOrder needs a public parameterless constructor so that Create can build a fresh order on
    /// each call without a factory. The storage chunk is passed unchanged to the wrapping order.
    /// </summary>
    public class TraitManagerOrderDecorator<TOrder> : TraitManagerWrappingOrder
        where TOrder : class, IOrder, new()
    {
        #region Methods

        public TraitManagerOrderDecorator(HierarchicalChunk aStorageChunk)
          : base (aStorageChunk)
        {
        }

        #endregion

        #region Create

        /// <summary>
        /// Each call creates and runs exactly one new order over the given selection and target. No
        /// order instance is reused between calls.
        /// </summary>
        public void Create(List<BusinessModel> aSelectedItems, HierarchicalModel aTargetModel)
        {
            Action createOrder = () =>
                        {
                            var order = new TOrder();
                            // The order must be configured with its items and target before it is
                            // handed to the transaction, because the transaction runs it as it
                            // stands.
                            order.CreateOrder(aSelectedItems, aTargetModel);
                            // The order runs at once through SimpleTransaction, inside this call,
                            // rather than being queued.
                            SimpleTransaction<TOrder>.Do(order);
                        };

            createOrder();
        }

        #endregion
    }

    /// <summary>
    /// Provides a complete wrapped execution unit.
    /// It opens and closes a fitting TraitManagerWrappingOrderTransaction as well as the wrapping order.
    /// </summary>
    public class TraitManagerWrappedExecuter : IWrappedExecuter
    {
        #region Methods

        /// <summary>
        /// Goes through TraitManagerWrappingOrderTransaction.Do, which passes false for the wait
        /// cursor. No wait cursor is shown on this path.
        /// </summary>
        public void Do(BusinessModel aTargetObject, String aCaptionLId, Action aAction)
        {
            TraitManagerWrappingOrderTransaction.Do(aTargetObject, aCaptionLId, aAction);
        }

        /// <summary>
        /// This overload goes through the generic transaction with TraitManagerWrappingOrder.
        /// Unlike the short overload, it forwards the caller's wait-cursor and persistency flags.
        /// </summary>
        public void Do(BusinessModel aTargetObject, String aCaptionLId, bool aWaitMouseCursor, bool aIsPersistencyRelevant, Action aAction)
        {
            GWrappingOrderTransaction<TraitManagerWrappingOrder>.Do(aTargetObject, aCaptionLId, aWaitMouseCursor, aIsPersistencyRelevant, aAction);
        }

        #endregion
    }

    /// <summary>
    /// Wrapping order transaction that uses the wrapping order TraitManagerWrappingOrder.
    /// </summary>
    public class TraitManagerWrappingOrderTransaction : SideStackWrappingOrderTransaction<TraitManagerWrappingOrder>
    {
        #region Fields

        /// <summary>
        /// Shortcut to invoke the transaction and other needed parts of the order framework in one call.
        /// </summary>
        public static readonly TraitManagerWrappedExecuter Executer = new TraitManagerWrappedExecuter();

        #endregion

        #region Methods

        /// <summary>
        /// Creates transaction with another wrapped action.
        /// </summary>
        /// <param name="aTargetObject">the change loggable chunk object to store changes for (usually this would be the current project)</param>
        /// <param name="aCaptionLId">localized caption id</param>
        /// <param name="aWaitMouseCursor">determines whether the Wait Mouse Cursor is displayed during the experimental order.</param>
        /// <param name="aAction">an action to execute in the transaction (usually it will create one or more orders or call commands)</param>
        public TraitManagerWrappingOrderTransaction(BusinessModel aTargetObject, String aCaptionLId, bool aWaitMouseCursor, Action aAction)
          : base (aTargetObject, aCaptionLId, aWaitMouseCursor, true, aAction, false)
        {
            // void
        }

        /// <summary>
        /// Computes the order and finishes the transaction immediately.
        /// </summary>
        /// <param name="aTargetObject">the change loggable chunk object to store changes for (usually this would be the current project)</param>
        /// <param name="aCaptionLId">localized caption id</param>
        /// <param name="aAction">an action to execute in the transaction (usually it will create one or more orders or call commands)</param>
        public static void Do(BusinessModel aTargetObject, String aCaptionLId, Action aAction)
        {
            // Created and finished in one expression, so the caller never holds an unfinished
            // transaction. The wait cursor is off here.
            new TraitManagerWrappingOrderTransaction(aTargetObject, aCaptionLId, false, aAction).Finish();
        }

        /// <summary>
        /// Computes the order and shows a wait mouse cursor during processing and finishes the transaction immediately.
        /// </summary>
        /// <param name="aTargetObject">the change loggable chunk object to store changes for (usually this would be the current project)</param>
        /// <param name="aCaptionLId">localized caption id</param>
        /// <param name="aWaitMouseCursor">determines whether the Wait Mouse Cursor is displayed during the experimental order.</param>
        /// <param name="aAction">an action to execute in the transaction (usually it will create one or more orders or call commands)</param>
        public static void Do(BusinessModel aTargetObject, String aCaptionLId, bool aWaitMouseCursor, Action aAction)
        {
            // Same as the short overload, except the caller chooses whether the wait cursor is
            // shown.
            new TraitManagerWrappingOrderTransaction(aTargetObject, aCaptionLId, aWaitMouseCursor, aAction).Finish();
        }

        #endregion
    }
}
