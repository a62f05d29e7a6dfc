// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using Elravo.ModelFramework.ProjectPartitioning;

namespace Elravo.ModelFramework.Locking
{
    /// <summary>Partition locks of the one session in this process (no lock server).</summary>
    public sealed class LockManager
    {
        public enum LockingState
        {
            Released,
            Acquired
        }

        private readonly Dictionary<ulong, Guid> mLocks = new Dictionary<ulong, Guid>();
        private readonly Guid mSession = Guid.NewGuid();

        private LockManager()
        {
            LockingStrategy = new SessionLockingStrategy(this);
        }

        public static LockManager Instance { get; } = new LockManager();

        public event EventHandler<LockingChangedEventArgs> LockingChanged;

        public ILockingStrategy LockingStrategy { get; }

        /// <summary>True unless the model's partition is claimed by another session.</summary>
        public bool IsAcquired(BusinessModel aModel)
        {
            if (aModel == null)
            {
                return false;
            }
            Guid owner;
            return !mLocks.TryGetValue(KeyOf(aModel), out owner) || owner == mSession;
        }

        /// <summary>Claims the partition of aModel for this session; false if another session holds it.</summary>
        public bool Claim(BusinessModel aModel)
        {
            if (aModel == null || !IsAcquired(aModel))
            {
                return false;
            }
            ulong key = KeyOf(aModel);
            if (!mLocks.ContainsKey(key))
            {
                mLocks[key] = mSession;
                Raise(LockingState.Acquired, aModel);
            }
            return true;
        }

        /// <summary>Releases this session's claim on the partition of aModel.</summary>
        public void Release(BusinessModel aModel)
        {
            Guid owner;
            if (aModel != null && mLocks.TryGetValue(KeyOf(aModel), out owner) && owner == mSession)
            {
                mLocks.Remove(KeyOf(aModel));
                Raise(LockingState.Released, aModel);
            }
        }

        private void Raise(LockingState aState, BusinessModel aModel)
        {
            LockingChanged?.Invoke(this, new LockingChangedEventArgs(aState, PartitionOf(aModel) ?? (object)aModel));
        }

        private static ProjPartitionModel PartitionOf(BusinessModel aModel)
        {
            return aModel as ProjPartitionModel ?? aModel.ProjectPartition?.Model;
        }

        private static ulong KeyOf(BusinessModel aModel)
        {
            var partition = PartitionOf(aModel);
            return partition != null ? partition.Id : aModel.Id;
        }

        private sealed class SessionLockingStrategy : ILockingStrategy
        {
            private readonly LockManager mManager;

            public SessionLockingStrategy(LockManager aManager)
            {
                mManager = aManager;
            }

            public LockingStateInfo GetLockingState(BusinessModel aPartition)
            {
                Guid owner;
                if (aPartition == null || !mManager.mLocks.TryGetValue(KeyOf(aPartition), out owner))
                {
                    return new LockingStateInfo(false, Guid.Empty);
                }
                return new LockingStateInfo(owner == mManager.mSession, owner);
            }
        }
    }

    public interface ILockingStrategy
    {
        LockingStateInfo GetLockingState(BusinessModel aPartition);
    }

    public sealed class LockingStateInfo
    {
        public LockingStateInfo(bool aLockedByMe, Guid aLockGuid)
        {
            LockedByMe = aLockedByMe;
            LockGuid = aLockGuid;
        }

        public bool LockedByMe { get; }
        public Guid LockGuid { get; }
    }

    public class LockingChangedEventArgs : EventArgs
    {
        public LockingChangedEventArgs(LockManager.LockingState aState, object aPartition)
        {
            LockingState = aState;
            LockedPartition = aPartition;
        }

        public LockManager.LockingState LockingState { get; }
        public object LockedPartition { get; }
    }

    public class BusinessModelNotAquiredException : Exception
    {
        public BusinessModelNotAquiredException(BusinessModel aModel)
            : base("The model " + (aModel == null ? "<null>" : aModel.DisplayName + " (" + aModel.Id + ")") + " is not acquired.")
        {
        }
    }
}
