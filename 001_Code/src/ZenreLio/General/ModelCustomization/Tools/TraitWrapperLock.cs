/*
 * Locks a TraitTemplate and delegates the begin, finish and cancel steps to TraitManager, storing
 * each result in EditedObject and raising EditModeChanged. Unlike the feature and template locks,
 * it keeps no map of child overrides.
 */
namespace ZenreLio.General.ModelCustomization.Tools
{
    using System;

    public class TraitWrapperLock : LockWrapper<TraitTemplate>
    {
        internal TraitWrapperLock(TraitTemplate aLockedObject) : base(aLockedObject)
        {
        }

        public override void BeginEdit()
        {
            base.BeginEdit();
            // The base BeginEdit runs first, then TraitManager supplies the working copy.
            EditedObject = TraitManager.Instance.BeginEditTrait(this);
            
            RaiseEditModeChanged();
        }

        public override void EndEditAsync(Action aCompletedAction)
        {
            base.EndEditAsync(aCompletedAction);

            // Gives UnchainingPreparation a callback that sets
            // TraitTemplateCustodian.IgnoreUnchaining.
            UnchainingPreparation(b => TraitTemplateCustodian.IgnoreUnchaining = b);

            // The caller's completion action runs only after the progress dialog's work has
            // finished and EditModeChanged has been raised, and it is skipped when the action is
            // null.
            DoWithProgressDialog(() => EditedObject = TraitManager.Instance.FinishEditTrait(this),
                                 (eventArgs) =>
                                 {
                                     RaiseEditModeChanged();
                                     
                                     if (aCompletedAction != null)
                                     {
                                         aCompletedAction();
                                     }
                                 },
                                 Parent.Children);
        }

        public override void CancelEdit()
        {
            base.CancelEdit();
            EditedObject = TraitManager.Instance.CancelEditTrait(this);
            RaiseEditModeChanged();
        }
    }
}
