/*
 * Locks a ModelTemplate for editing in the same way as the feature lock. TraitManager supplies the
 * working copy on BeginEdit and returns the replacement EditedObject when the edit is finished or
 * cancelled. FeatureMap links each feature override on the copy, as the key, to the override at
 * the same index on the locked template, as the value.
 */
namespace ZenreLio.General.ModelCustomization.Tools
{
    using System;
    using System.Collections.Generic;

    using Elravo.ModelFramework;
    using Elravo.ModelFramework.Localization;
    using Elravo.Wpf.Framework.Dialogs;

    public class ModelTemplateWrapperLock : LockWrapper<ModelTemplate>
    {
        internal ModelTemplateWrapperLock(ModelTemplate aLockedObject) : base(aLockedObject)
        {
            FeatureMap = new Dictionary<FeatureOverride, FeatureOverride>();
        }

        public override void BeginEdit()
        {
            base.BeginEdit();
            EditedObject = TraitManager.Instance.BeginEditModelTemplate(this);

            // collecting a map of old and new feature overrides
            int index = 0;
            // Features are matched by index, so the copy must have at least as many features as
            // the locked template, in the same order. A duplicate key on the copy makes Add throw.
            foreach (FeatureOverride featureOverride in LockedObject.Features)
            {
                FeatureMap.Add(EditedObject.Features[index], featureOverride);
                index++;
            }
            
            RaiseEditModeChanged();
        }

        public override void EndEditAsync(Action aCompletedAction)
        {
            base.EndEditAsync(aCompletedAction);

            // Here the callback given to UnchainingPreparation sets
            // ModelTemplateCustodian.IgnoreUnchaining.
            UnchainingPreparation(b => ModelTemplateCustodian.IgnoreUnchaining = b);
            
            // FinishEditModelTemplate runs as the dialog's work, and Parent.Children is passed to
            // the dialog helper. The mode change is raised and the optional completion action is
            // invoked afterwards, in the completion callback.
            DoWithProgressDialog(() => EditedObject = TraitManager.Instance.FinishEditModelTemplate(this),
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
            
            // The cancel result from TraitManager replaces EditedObject before listeners learn
            // that the mode changed.
            EditedObject = TraitManager.Instance.CancelEditModelTemplate(this);
            RaiseEditModeChanged();
        }

        public Dictionary<FeatureOverride, FeatureOverride> FeatureMap { get; private set; }
    }
}
