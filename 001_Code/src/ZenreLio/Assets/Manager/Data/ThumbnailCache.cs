/*
 * Keeps decoded thumbnails and their metadata in memory, keyed by asset id, in a list ordered most
 * recently used first and guarded by a single lock. Add inserts new entries at index 0 and trims
 * the tail once the count reaches the cap. GetEntry and repeat Adds send an entry back to the
 * head, so the tail holds the entries least recently read or added. HasEntry only tests presence
 * and leaves the order unchanged.
 */
using System;
using System.Windows.Media.Imaging;
using ZalreZo.Data;

namespace ZenreLio.Assets.Manager.Data
{
    public class ThumbnailCacheEx : IDisposable //this class is / should be completely synchronized
    {
        #region members

        private const int cMinEntries = 100;           //min cache size
        private const int cMaxEntries = 500;           //max cache size
        private const int cEntrySize = 71680;          //size of a cache entry in memory
        private const int cMaxCapCalculationInterval = 20;
        private readonly object mThisLock = new object();
        private readonly ListDictionary<ulong, ThumbnailInfo> mThumbCache;
        /// <summary>
        /// Zero means not yet computed; the first Add sees Count 0 &gt;= 0 and computes it.
        /// </summary>
        private int mEntryCap;
        private DateTime mLastCapCalculation;

        #endregion members


        public ThumbnailCacheEx()
        {
            mThumbCache = new ListDictionary<ulong, ThumbnailInfo>();

            mLastCapCalculation = new DateTime(0);
            mEntryCap = 0;
        }

        public void Dispose()
        {
            mThumbCache.Clear();
            GC.Collect(2);
        }

        public bool HasEntry(ulong aId)
        {
            lock (mThisLock)
            {
                ThumbnailInfo entry;
                return mThumbCache.TryGetValue(aId, out entry);
            }
        }

        public BitmapSource GetImage(ulong aId)
        {
            ThumbnailInfo entry = this.GetEntry(aId);
            return entry == null ? null : entry.ThumbnailImage;
        }

        public PropertyDictionary GetMetaData(ulong aId)
        {
            ThumbnailInfo entry = this.GetEntry(aId);
            return entry == null ? null : entry.MetaData;
        }

        /// <summary>
        /// A hit is sent to the head so it survives trimming longer; a miss returns null and
        /// changes nothing.
        /// </summary>
        public ThumbnailInfo GetEntry(ulong aId)
        {
            lock (mThisLock)
            {
                ThumbnailInfo info;
                mThumbCache.TryGetValue(aId, out info);
                if (info != null)
                {
                    mThumbCache.SendToHead(aId);
                    return info;
                }

                return null;
            }
        }

        public void Add(ulong aId, ThumbnailInfo aEntry)
        {
            lock (mThisLock)
            {
                if (!mThumbCache.ContainsKey(aId))
                {
                    if (mThumbCache.Count >= mEntryCap)
                    {
                        if ((DateTime.UtcNow - mLastCapCalculation).TotalSeconds > cMaxCapCalculationInterval || mEntryCap == 0)
                            mEntryCap = CalculateEntryCap();

                        // Removes from the tail down to index cap-1, leaving room for the insert
                        // below. With cap 100 and Count 100, i runs from 99 to 99, so one entry
                        // goes and the insert brings Count back to 100. On the first Add, Count 0
                        // makes the loop start at -1 and remove nothing.
                        for (int i = mThumbCache.Count - 1; i >= mEntryCap - 1; --i)
                            mThumbCache.RemoveAt(i);
                    }

                    mThumbCache.InsertAt(0, aId, aEntry);
                }
                else
                {
                    mThumbCache.SendToHead(aId);
                }
            }
        }

        public void Remove(ulong aId)
        {
            lock (mThisLock)
            {
                mThumbCache.Remove(aId);
            }
        }

        public void Clear()
        {
            lock (mThisLock)
            {
                mThumbCache.Clear();
            }
        }

        /// <summary>
        /// Stamps the calculation time, then returns 100 when no cap exists yet and otherwise keeps
        /// the current cap, so once set the cap stays at 100.
        /// </summary>
        private int CalculateEntryCap()
        {
            mLastCapCalculation = DateTime.UtcNow;

            if (mEntryCap == 0)
                return cMinEntries;

            return mEntryCap;
        }
    }
}
