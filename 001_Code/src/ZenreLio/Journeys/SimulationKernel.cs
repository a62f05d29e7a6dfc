using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenreLio.Journeys
{
	/// <summary>
	/// Compare uses CharIdx only, so an instance can be the comparer for BinarySearch on lists
	/// sorted by CharIdx.
	/// </summary>
	public struct CulpritsLocation : IComparer<CulpritsLocation>
	{
		public uint CharIdx;
		public uint LineNumber;

		// Compares charidx only
		public int Compare(CulpritsLocation x, CulpritsLocation y)
		{
			return x.CharIdx.CompareTo(y.CharIdx);
		}

		public override String ToString()
		{
			return String.Format("CulpritsLocation: CharIdx={0}, LineNumber={1}", CharIdx, LineNumber);
		}
	};

	/// <summary>
	/// use this to switch the repository. needs to be thread save!
	/// </summary>
	public sealed class RepositoryHandle : IDisposable
	{
		private readonly bool mNoSwitch;
		private readonly byte mOldId;
		private static readonly object RepositoryLock = new object();

		/// <summary>
		/// use this if you ignore the repository (just blocks it with a monitor)
		/// </summary>
		public RepositoryHandle()
		{
			mNoSwitch = true;
			// Blocks other handles without switching; Dispose only releases the lock.
			Monitor.Enter(RepositoryLock);
		}

		/// <summary>
		/// use this if you want to create a new repo, keep an active value (doesn't switch) and don't check for already existing repos.
		/// if you accidentally create a new repos you can also get the repository and do the operations you need
		/// </summary>
		public RepositoryHandle(global::Access.RepositoryFlags aRepositoryFlags, byte aRepositoryId)
		{
			// The lock is held until Dispose. A throwing constructor leaves nothing to dispose, so
			// it releases the lock itself.
			Monitor.Enter(RepositoryLock);
			try
			{

				mOldId = Access.Repository.GetActiveRepositoryId();
				Access.Repository.Create(aRepositoryFlags, aRepositoryId);
			}
			catch (Exception)
			{
				Monitor.Exit(RepositoryLock);
				throw;
			}
		}

		public RepositoryHandle(byte aId)
		{
			Monitor.Enter(RepositoryLock);
			try
			{

				mOldId = Access.Repository.GetActiveRepositoryId();
				Access.Repository.Switch(aId);
			}
			catch (Exception)
			{
				Monitor.Exit(RepositoryLock);
				throw;
			}
		}

		public void Dispose()
		{
			try
			{
				if (!mNoSwitch)
				{
					Access.Repository.Switch(mOldId);
				}
			}
			finally
			{
				// Monitor.Exit needs the entering thread, so dispose on the thread that created
				// the handle.
				Monitor.Exit(RepositoryLock);
			}
		}
	}
}
