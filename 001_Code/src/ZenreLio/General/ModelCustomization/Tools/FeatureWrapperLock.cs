/*
 * Wraps a FeatureBlueprint in a lock that edits a working copy obtained from TraitManager, then
 * commits or discards that copy through TraitManager again. BeginEdit also fills TraitMap, pairing
 * each trait override on the copy with the one at the same position on the locked blueprint. Every
 * edit transition raises EditModeChanged, and the commit runs behind a progress dialog.
 */
namespace ZenreLio.General.ModelCustomization.Tools
{
    using System;
    using System.Collections.Generic;

    using Elravo.ModelFramework;
    using Elravo.Wpf.Framework.Dialogs;

    public class FeatureWrapperLock : LockWrapper<FeatureBlueprint>
    {
        internal FeatureWrapperLock(FeatureBlueprint aLockedObject) : base(aLockedObject)
        {
            TraitMap = new Dictionary<TraitOverride, TraitOverride>();
        }

        public override void BeginEdit()
        {
            base.BeginEdit();
            EditedObject = TraitManager.Instance.BeginEditFeature(this);

            // collecting a map of old and new trait overrides
            int index = 0;
            // Pairing is by position, so the copy must list at least as many traits as the locked
            // blueprint, in the same order, or the indexer fails. A repeated override on the copy
            // makes Add throw.
            foreach (TraitOverride traitOverride in LockedObject.Traits)
            {
                TraitMap.Add(EditedObject.Traits[index], traitOverride);
                index++;
            }
            
            RaiseEditModeChanged();
        }

        public override void EndEditAsync(Action aCompletedAction)
        {
            base.EndEditAsync(aCompletedAction);

            // Passes UnchainingPreparation a callback that sets FeatureCustodian.IgnoreUnchaining
            // to the value it is given.
            UnchainingPreparation(b => FeatureCustodian.IgnoreUnchaining = b);
            
            // TraitManager's finish result replaces EditedObject inside the dialog's work.
            // EditModeChanged and the caller's optional completion action run only in the
            // completion callback.
            DoWithProgressDialog(() => EditedObject = TraitManager.Instance.FinishEditFeature(this),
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
            EditedObject = TraitManager.Instance.CancelEditFeature(this);
            RaiseEditModeChanged();
        }

        public Dictionary<TraitOverride, TraitOverride> TraitMap { get; private set; }
    }
}
