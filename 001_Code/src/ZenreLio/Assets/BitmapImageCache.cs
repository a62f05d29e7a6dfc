/*
 * Caches frozen WPF image brushes per asset id, built from each asset's file, within a byte budget
 * estimated from pixel size. GetImageBrush claims the asset id, drops entries whose asset is gone
 * from the model repository, then reuses the entry unless the file changed, or else loads the
 * file, builds a brush and adds it, evicting least recently used entries to fit. Initialize sets
 * the budget; until it runs the budget is -1, so each add first evicts every other entry. Start
 * clears all state and subscribes to asset state changes, which drop that asset's entry. A
 * separate queue runs enqueued actions in order on one thread-pool worker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using Elravo.ModelFramework;
using ZenreLio.Assets.Manager;
using ZalreZo;
using ZalreZo.StaticUtils;
using ZalreZo.Win32;
using System.Threading;

namespace ZenreLio.Assets
{
	public static class BitmapImageCache
	{
        private static long sTotalSize;

		public static void Start()
		{
		    Clear();
			AssetManager.StateChanged += AssetStateChanged;
		}

		public static void Stop()
		{
			AssetManager.StateChanged -= AssetStateChanged;
            Clear();
		}

	    public static void Initialize()
	    {
            // Value is in megabytes and is clamped to 5..1024; -1 means the switch is absent.
            int lCacheSizeCommandLine = CommandLineParams.GetSwitchValueInt("img.cachesize", -1);
            if (lCacheSizeCommandLine >= 0)
            {
                if (lCacheSizeCommandLine < 5)
                    lCacheSizeCommandLine = 5;
                if (lCacheSizeCommandLine > 1024)
                    lCacheSizeCommandLine = 1024;
            }

	        Kernel32.MEMORYSTATUSEX lMemoryStatus = new Kernel32.MEMORYSTATUSEX();
            int lMemoryToUseMB = 1024;
            if (Kernel32.GlobalMemoryStatusEx(lMemoryStatus))
                lMemoryToUseMB = (int)((long)(lMemoryStatus.ullAvailPhys / 20) / (1024 * 1024));

            if (Marshal.SizeOf(typeof(IntPtr)) == 8) // 64bit
            {
                sMaxCacheSize = lCacheSizeCommandLine < 0 ? (long)lMemoryToUseMB * 1024 * 1024 : lCacheSizeCommandLine * 1024 * 1024; // 5% 
            }
            else // 32bit
            {
                // In a 32-bit process the budget is a fixed 40 MB unless the switch overrides it.
                sMaxCacheSize = lCacheSizeCommandLine < 0
                                    ? 40 * 1024 * 1024
                                    : lCacheSizeCommandLine * 1024 * 1024; // 40 mb max cache size
            }
        }

		public static void Deinitialize()
		{
	        Stop();
		}

		public static System.Windows.Media.Brush GetImageBrush(Asset aAsset)
		{
			// Waits while another caller works on the same asset id, so the same file is not
			// loaded twice at once.
			Enter(aAsset);
			ValidateCache();
            System.Windows.Media.Brush lBrush = null;

			try
			{
                string lPath = AssetManager.GetFullFilePath(aAsset);

				FileInfo lFileInfo = new FileInfo(lPath);

				// first case: cache already contains an image
				CacheEntry lCacheEntry = null;
				lock (sLock)
				{
					// The file is checked on every hit; a newer write time or a different length
					// drops the entry so it is reloaded below.
					if (sCachedImages.TryGetValue(aAsset.Id, out lCacheEntry))
					{
						// check if cached image is still valid
						if (lFileInfo.LastWriteTimeUtc > lCacheEntry.mLastWriteTime ||
						    lFileInfo.Length != lCacheEntry.mFileSize)
						{
                            RemoveEntry(lCacheEntry);
							lCacheEntry = null;
						}
					}
				}

				// second case: the image has to be saved in the cache
                if (lCacheEntry != null)
				{
					// Refreshing the use time keeps this entry from being chosen by RemoveOldest.
					lCacheEntry.mLastUsed = DateTime.UtcNow;
					lBrush = (System.Windows.Media.Brush)lCacheEntry.mBrush;
				}
				else
				{
					BitmapImage lImage = new BitmapImage();
					// A missing file returns null and caches nothing.
					if (lFileInfo.Exists)
					{
						byte[] lBuffer = FileUtils.ReadFileIntoBuffer(lPath);
						MemoryStream lStream = new MemoryStream(lBuffer);
						lImage.BeginInit();
						lImage.StreamSource = lStream;
						lImage.EndInit();
						// Frozen objects can be shared across threads.
						lImage.Freeze();
						var lBitmapBrush = new System.Windows.Media.ImageBrush(lImage);
						lBitmapBrush.Freeze();
						lCacheEntry = new CacheEntry
						                  {
						                      mAssetId = aAsset.Id,
						                      mLastUsed = DateTime.UtcNow,
						                      mEstimatedSize = ((int) lImage.Width)*((int) lImage.Height)*4,
						                      mLastWriteTime = lFileInfo.LastWriteTimeUtc,
						                      mFileSize = lFileInfo.Length,
						                      mBrush = lBitmapBrush,
						                      mFilename = lPath
						                  };
						AddEntry(lCacheEntry);
					    lBrush = lBitmapBrush;
					}
				}
			}
			catch
			{
			}
			finally
			{
				// Runs even on failure so the id is released; the empty catch makes any failure
				// return null.
				Leave(aAsset);
			}

		    return lBrush;
		}



        private static void Clear()
        {
            sWorkingEntries.Clear();
            sCachedImages.Clear();
            sTotalSize = 0;
            lock (sTaskLock)
            {
                sTasks.Clear();
            }
        }

        /// <summary>
        /// Only evicts; the asset is reloaded on its next GetImageBrush call.
        /// </summary>
        private static void AssetStateChanged(ulong aId)
        {
            lock (sLock)
            {                
                CacheEntry lEntry;
                if (sCachedImages.TryGetValue(aId, out lEntry))
                {
                    RemoveEntry(lEntry);
                }
            }
        }

		private static void Enter(Asset aAsset)
		{
			// Tries up to 50 times with 10 ms waits, about half a second; if the id is still busy
			// it proceeds without claiming it.
			for (int n = 50; n > 0; n--)
			{
				lock (sWorkingEntries)
				{
					if (!sWorkingEntries.Contains(aAsset.Id))
					{
						sWorkingEntries.Add(aAsset.Id);
						break;
					}
				}

				AssetManager.InterruptAwareWait(10);
			}
		}

		private static void Leave(Asset aAsset)
		{
			lock (sWorkingEntries)
			{
				sWorkingEntries.Remove(aAsset.Id);
			}
		}
        
		private static void ValidateCache()
		{
			lock (sLock)
			{
				ModelRepository lRepository = ModelRepository.Instance;
				// Keys are copied because RemoveEntry changes the dictionary during the loop.
				List<ulong> lKeys = new List<ulong>(sCachedImages.Keys);
				foreach (ulong lKey in lKeys)
				{
					var lAsset = lRepository.GetModel<Asset>(lKey);
					if (lAsset == null)
					{
						var lEntry = sCachedImages[lKey];
                        RemoveEntry(lEntry);
					}
				}
			}
		}

	    private static void RemoveEntry(CacheEntry aEntry)
	    {
            // Monitor locks are reentrant, so callers already holding sLock can call this.
            lock (sLock)
            {
                sTotalSize -= aEntry.mEstimatedSize;
                sCachedImages.Remove(aEntry.mAssetId);
            }
        }

        /// <summary>
        /// Linear scan for the smallest use time; callers hold sLock.
        /// </summary>
        private static void RemoveOldest()
        {
            DateTime lMinTime = DateTime.MaxValue;
            CacheEntry lEntry = null;
            foreach (CacheEntry lCacheEntry in sCachedImages.Values)
            {
                if (lCacheEntry.mLastUsed < lMinTime)
                {
                    lMinTime = lCacheEntry.mLastUsed;
                    lEntry = lCacheEntry;
                }
            }
            if (lEntry != null)
                RemoveEntry(lEntry);
        }

		private class CacheEntry
		{
			public ulong mAssetId;
			public object mBrush; // a Brush; object, so that the cache loads without WPF imaging (Mono)
			// this is a really rough estimate of the objects memory usage
			// width*height* (4 byte per pixel)
			public int mEstimatedSize;
			public DateTime mLastUsed;
			public DateTime mLastWriteTime;
			public long mFileSize;
            public String mFilename;

            public override string ToString()
            {
                return String.Format("File: '{0}' FileSize: {1:G}, LastWrite: {2}, EstMem: {3}", mFilename, mFileSize, mLastWriteTime, mEstimatedSize);
            }
		}

		private static readonly Dictionary<ulong, CacheEntry> sCachedImages =
			new Dictionary<ulong, CacheEntry>();
		private static readonly HashSet<ulong> sWorkingEntries = new HashSet<ulong>();
		private static readonly object sLock = new object();

		private static long sMaxCacheSize = -1;

		private static void AddEntry(CacheEntry aEntry)
		{
			lock (sLock)
			{
				// The Count check ends the loop once the cache is empty, so an entry larger than
				// the budget is still added, e.g. a 50 MB entry against 40 MB evicts everything
				// and leaves the total at 50 MB.
				while (sCachedImages.Count > 0 && 
                      (sTotalSize + aEntry.mEstimatedSize) > sMaxCacheSize)
				{
                    RemoveOldest();
				}
				sTotalSize += aEntry.mEstimatedSize;
				sCachedImages[aEntry.mAssetId] = aEntry;
            }
        }

        #region async image loading

        private static readonly Queue<Action<Object>> sTasks = new Queue<Action<Object>>();
        private static readonly object sTaskLock = new object();
        private static bool sWorkerActive;

        public static void EnqueueTask(Action<Object> aTask)
        {
            lock (sTaskLock)
            {
                sTasks.Enqueue(aTask);
                // The flag is set under the lock, so at most one worker runs and tasks run one at
                // a time in enqueue order.
                if (!sWorkerActive)
                {
                    sWorkerActive = true;
                    ThreadPool.QueueUserWorkItem(TaskWorker);
                }
            }
            
        }

        private static void TaskWorker(Object aState)
        {
            while (true)
            {
                Action<Object> lTask = null;
                lock (sTaskLock)
                {
                    if (sTasks.Count > 0)
                        lTask = sTasks.Dequeue();
                    // The flag is cleared under the same lock as the empty check, so a task
                    // enqueued afterwards starts a new worker.
                    if (lTask == null)
                    {
                        sWorkerActive = false;
                        break;
                    }
                }

                try
                {
                    // Tasks get null state; exceptions are swallowed so one failing task does not
                    // stop the rest of the queue.
                    lTask(null);
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion
    }
}
