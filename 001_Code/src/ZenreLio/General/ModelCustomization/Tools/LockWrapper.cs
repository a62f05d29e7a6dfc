/*
 * Holds a model that is locked for editing, together with where it sat in its parent, and walks it
 * through a one-way state machine: Locked at construction, Editing after BeginEdit, then Finished
 * via EndEditAsync or Canceled via CancelEdit. While editing, the process-wide
 * WrappingOrderTransaction.CurrentExecuter is swapped for the trait manager's executer, and the
 * earlier one is restored on either exit. Derived classes get two helpers: one detaches the edited
 * copy and removes the locked child at its recorded index, and one runs work behind a progress
 * dialog with collection-change notifications suppressed.
 */
namespace ZenreLio.General.ModelCustomization.Tools
{
    using System;
    using System.ComponentModel;

    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Localization;
    using Elravo.ModelFramework.Commands;
    using Elravo.ModelFramework.Custodian;
    using Elravo.ModelFramework.Utils;
    using Elravo.Wpf.Framework.Dialogs;
    using MacroOrder = Elravo.ModelFramework.MacroOrder.MacroOrderManager;
    using OrderManager = Elravo.Wpf.Framework.Commands.OrderManager;
    using WrappingOrderTransaction = Elravo.Wpf.Framework.Commands.WrappingOrderTransaction;

    public abstract class LockWrapper<TLockedType> : ILockWrapper where TLockedType : BusinessModel
    {
        private LockWrapperStates mStatus;
        /// <summary>
        /// Holds the executer that was active before BeginEdit; it is written there and put back by
        /// EndEditAsync or CancelEdit.
        /// </summary>
        private Elravo.Wpf.Framework.Commands.IWrappedExecuter mPreviousExecuter;

        internal LockWrapper(TLockedType aLockedObject)
        {
            LockedObject = aLockedObject;
            Parent = LockedObject.Parent;
            // Captured once; IndexOf gives -1 when the object is not among Parent.Children, and
            // UnchainingPreparation later removes whatever sits at this index.
            ChildIndex = Parent.Children.IndexOf(LockedObject);
            mStatus = LockWrapperStates.Locked;
            // True when the order manager is not at a checkpoint, meaning the project already had
            // changes past its last checkpoint when the lock was taken.
            ProjectHadChanges = !OrderManager.Instance.IsAtCheckpoint;
        }

        public TLockedType LockedObject { get; private set; }
        public TLockedType EditedObject { get; protected set; }

        public BusinessModel LockedBusinessModel { get { return LockedObject; } }
        public BusinessModel EditedBusinessModel { get { return EditedObject; } }
        public HierarchicalModel Parent { get; private set; }
        public Int32 ChildIndex { get; private set; }
        public LockWrapperStates Status { get { return mStatus; } }
        public bool ProjectHadChanges { get; private set; }

        public virtual void BeginEdit()
        {
            // Only a freshly constructed wrapper can start editing; a second BeginEdit, or one
            // after finishing or canceling, throws.
            if (mStatus != LockWrapperStates.Locked)
            {
                throw new InvalidOperationException("LockWrapper has to be in Locked state in order to start editing!");
            }
            mStatus = LockWrapperStates.Editing;
            mPreviousExecuter = WrappingOrderTransaction.CurrentExecuter;
            WrappingOrderTransaction.CurrentExecuter = TraitManagerWrappingOrderTransaction.Executer;
        }

        /// <summary>
        /// The base version only moves to Finished and restores the executer; it does not call
        /// aCompletedAction.
        /// </summary>
        public virtual void EndEditAsync(Action aCompletedAction)
        {
            if (mStatus != LockWrapperStates.Editing)
            {
                throw new InvalidOperationException("LockWrapper has to be in Editing state in order to finish editing!");
            }
            mStatus = LockWrapperStates.Finished;
            WrappingOrderTransaction.CurrentExecuter = mPreviousExecuter;
        }

        public virtual void CancelEdit()
        {
            if (mStatus != LockWrapperStates.Editing)
            {
                throw new InvalidOperationException("LockWrapper has to be in Editing state in order to cancel editing!");
            }
            mStatus = LockWrapperStates.Canceled;
            WrappingOrderTransaction.CurrentExecuter = mPreviousExecuter;
        }

        public void SwapIds()
        {
            TraitManagerImpl.SwapIds(LockedObject, EditedObject);
        }

        protected void UnchainingPreparation(Action<bool> aCustodianAction)
        {
            MacroOrder.DoOccluded(() =>
            {
                // The edited copy is detached from its parent first; the locked object's original
                // slot is then removed, all inside the occluded macro order.
                TLockedType tempLocked = EditedObject;
                tempLocked.Parent = null;
                aCustodianAction(true);
                try
                {
                    Parent.Children.RemoveAt(ChildIndex);
                }
                finally
                {
                    // Placed in finally so aCustodianAction(false) always follows
                    // aCustodianAction(true), even when RemoveAt throws, for example with a
                    // ChildIndex of -1.
                    aCustodianAction(false);
                }
            });    
        }
        
        protected void DoWithProgressDialog(Action aWorkerAction, Action<RunWorkerCompletedEventArgs> aCompletedAction, ISupressCollectionChangedHandler aParentCollection)
        {
            // Shared by both callbacks: it is set when the worker callback starts and disposed in
            // the completion callback before aCompletedAction runs.
            SupressCollectionChangedModeHandle supressHandle = null;
            ProgressDialogWrapper.DoWithProgressDialogAsync(
                "Elravo.ModelsEx.MessageBoxes.ModelCustomization.FinishEditing.Dialog.Title",
                "Elravo.ModelsEx.MessageBoxes.ModelCustomization.FinishEditing.Dialog.InfoText",
                progress =>
                {
                    supressHandle = aParentCollection.BeginSupressCollectionChangedMode(true);
                    DispatchingHelper.DoThreadSafeStart(aWorkerAction);
                },
                (eventArgs) =>
                {
                    DispatchingHelper.DoThreadSafeEnd();
                    supressHandle.Dispose();
                    aCompletedAction(eventArgs);
                });
        }

        protected void RaiseEditModeChanged()
        {
            TraitManagerImpl.Instance.RaiseOnEditModeChanged(this);
        }

    }
}
