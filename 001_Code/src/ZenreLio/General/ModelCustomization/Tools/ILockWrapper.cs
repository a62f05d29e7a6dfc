using Elravo.ModelFramework;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// Wraps a "real" business model. 
    /// If the real business model requires to be edited, the ILockWrapper first clones the business model so that it can be edited independently.
    /// The clone is temporarily restored into the containment hierarchy of the real business model.
    /// Once editing is finished, the real business model is put back into the hierarchy.
    /// If changes were made to the "editable" model, the real model is replaced by its clone in the hierarchy.
    /// </summary>
    public interface ILockWrapper
    {
        /// <summary>
        /// Locks the <see cref="LockedBusinessModel" /> in the project hierarchy and thereby creates a copy which can be edited.
        /// The <see cref="EditedBusinessModel" /> is restored into the project hierarchy.
        /// </summary>
        void BeginEdit();

        /// <summary>
        /// Stops editing the <see cref="EditedBusinessModel" /> and restores the <see cref="LockedBusinessModel"/>
        /// </summary>
        void EndEditAsync(System.Action aCompletedAction);

        /// <summary>
        /// Aborts editing the <see cref="EditedBusinessModel" /> and restores the <see cref="LockedBusinessModel" />
        /// </summary>
        void CancelEdit();

        /// <summary>
        /// The wrapped model. Use the <see cref="EditedBusinessModel" /> to modify anything.
        /// </summary>
        BusinessModel LockedBusinessModel { get; }

        /// <summary>
        /// The restored clone which can be edited.
        /// This model will be kept if <see cref="LockedBusinessModel" />
        /// </summary>
        BusinessModel EditedBusinessModel { get; }

        /// <summary>
        /// Reports which stage of the lock/edit cycle the wrapper is in.
        /// </summary>
        LockWrapperStates Status { get; }

        /// <summary>
        /// Flags whether the current project had any changes that should be actively reverted.
        /// </summary>
        bool ProjectHadChanges { get; }
    }

    public enum LockWrapperStates
    {
        /// <summary>
        /// First member and therefore the value 0, so an unset field reads as Locked.
        /// </summary>
        Locked,
        /// <summary>
        /// The EditedBusinessModel clone is in the hierarchy and can be modified.
        /// </summary>
        Editing,
        /// <summary>
        /// Editing was ended through EndEditAsync.
        /// </summary>
        Finished,
        /// <summary>
        /// Editing was aborted through CancelEdit.
        /// </summary>
        Canceled
    }
}
