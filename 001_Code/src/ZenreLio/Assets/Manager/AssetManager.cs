/*
 * Runs the background asset work of one open project and answers the editor's queries about
 * assets. Start opens the thumbnail database, queues every repository asset in a bucket per
 * project partition and starts one background thread, which repeatedly takes the first job from
 * the buckets in priority order, runs it and records a per-asset state, raising StateChanged on
 * each change. Thumbnail lookups go through a cache in front of the database. Stop wakes and joins
 * the worker, then releases the database, the cache and every per-project dictionary.
 */
namespace ZenreLio.Assets.Manager
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;

    using Elravo.ModelFramework;
    using Elravo.ModelFramework.ProjectPartitioning;
    using Elravo.Tools.IDs;
    using ZenreLio.Assets.Manager.Data;
    using ZenreLio.Assets.Manager.Jobs;
    using ZenreLio.Assets.Manager.ThumbnailProviders;
    using ZalreZo;
    using ZalreZo.Data;
    using ZalreZo.Manifests;

    /// <summary>
    /// Hub of the asset subsystem of an open project: the thumbnail database (Assets.sqlite in the project folder) and
    /// its cache, one job bucket per project partition worked by one thread, the state of each asset, image sizes and
    /// the preview image view boxes. Asset files live in "Assets" of the project folder ("Assets/&lt;partition guid&gt;"
    /// for a partition's assets).
    /// </summary>
    public static class AssetManager
    {
        /// <summary>
        /// Work takes jobs only while Running and otherwise idles; Stop passes through Stopping to
        /// Stopped.
        /// </summary>
        public enum WorkingState
        {
            Stopped,
            Running,
            Suspended,
            Stopping
        }

        #region members

        private const string cAssetsFolderName = "Assets";

        /// <summary>
        /// Guards sBuckets and sStates; never held while a job or file access runs.
        /// </summary>
        private static readonly object sLock = new object();
        /// <summary>
        /// Serializes every use of sDatabase, including Stop setting it to null, so readers see
        /// either an open database or null.
        /// </summary>
        private static readonly object sDatabaseLock = new object();
        private static readonly Dictionary<ulong, WorkerPartitionBucket> sBuckets = new Dictionary<ulong, WorkerPartitionBucket>();
        /// <summary>
        /// Last recorded state per asset id; GetAssetState uses jobs and the file only for ids
        /// missing here.
        /// </summary>
        private static readonly Dictionary<ulong, AssetStateEx> sStates = new Dictionary<ulong, AssetStateEx>();
        /// <summary>
        /// Per asset id, the box for each container object; locked on itself.
        /// </summary>
        private static readonly Dictionary<ulong, Dictionary<object, Rect>> sViewBoxes = new Dictionary<ulong, Dictionary<object, Rect>>();
        /// <summary>
        /// Manual reset: after Stop sets it, every InterruptAwareWait returns at once until Start
        /// resets it.
        /// </summary>
        private static readonly ManualResetEvent sAbortEvent = new ManualResetEvent(false);
        /// <summary>
        /// Auto reset: a Set from Stop ends the worker's current idle wait.
        /// </summary>
        private static readonly AutoResetEvent sWakeUpEvent = new AutoResetEvent(false);

        private static ThumbnailDatabase sDatabase;
        private static ThumbnailCacheEx sCache;
        private static ThumbnailFactoryEx sFactory;
        private static Thread sWorker;
        private static string sProjectPath;

        #endregion members

        /// <summary>
        /// Raised with the asset id on whichever thread changed the state: the worker, Start's
        /// caller, or CreateThumbnail's caller.
        /// </summary>
        public static event Action<ulong> StateChanged;

        public static WorkingState CurrentWorkingState { get; private set; }

        /// <summary>
        /// Set by Stop and cleared by Start; Work and RunJob read it to tell a stop from a failure.
        /// </summary>
        public static bool AbortRequested { get; private set; }

        public static bool IsSingleUserProject { get; private set; }

        /// <summary>
        /// Fetched from the application manifest on every access; AppLogger and GetAppLogger return
        /// the same.
        /// </summary>
        public static ILogger Logger
        {
            get { return ApplicationManifest.GetLogger(); }
        }

        public static ILogger AppLogger
        {
            get { return Logger; }
        }

        public static ILogger GetAppLogger()
        {
            return Logger;
        }

        #region start and stop

        /// <summary>
        /// Opens the asset database of the project, queues the work its asset files and thumbnails need and starts
        /// the worker; a single user project does not ask source control about its asset files.
        /// </summary>
        public static void Start(string aProjectPath, bool aSingleUserProject = true)
        {
            // Shuts down any previous project first, so at most one worker and one database exist.
            Stop();

            AbortRequested = false;
            // Without clearing the event left set by Stop, every InterruptAwareWait would return
            // at once.
            sAbortEvent.Reset();
            IsSingleUserProject = aSingleUserProject;
            // Set before the buckets are built, since each bucket's root folder is combined from
            // it.
            sProjectPath = aProjectPath;

            sDatabase = new ThumbnailDatabase();
            sDatabase.Open(aProjectPath);
            sCache = new ThumbnailCacheEx();
            sFactory = new ThumbnailFactoryEx();
            DoWithImageCache(() =>
            {
                BitmapImageCache.Initialize();
                BitmapImageCache.Start();
            });

            // Every repository asset is queued in its partition's bucket.
            foreach (Asset asset in ModelRepository.Instance.GetModels<Asset>())
            {
                GetBucket(asset).PendingAssetIds.Add(asset.Id);
            }

            // Setup marks each bucket's pending assets Pending, raising StateChanged before the
            // worker starts.
            foreach (WorkerPartitionBucket bucket in GetBuckets())
            {
                SetupBucket(bucket);
            }

            // Running is set before the thread starts, so its first loop already selects jobs.
            CurrentWorkingState = WorkingState.Running;
            sWorker = new Thread(Work) { IsBackground = true, Name = "AssetManager" };
            sWorker.Start();
        }

        /// <summary>
        /// Stops the worker (a running import stops and resumes at the next start) and closes the database.
        /// </summary>
        public static void Stop()
        {
            // There is nothing to stop without an open project, so Start can call this
            // unconditionally.
            if (sProjectPath == null)
            {
                return;
            }

            CurrentWorkingState = WorkingState.Stopping;
            AbortRequested = true;
            // Both events are set so an idle worker or a job in InterruptAwareWait wakes at once
            // instead of timing out.
            sAbortEvent.Set();
            sWakeUpEvent.Set();
            if (sWorker != null)
            {
                // Join waits for the running job to return, so nothing below is released while the
                // worker can still use it.
                sWorker.Join();
                sWorker = null;
            }

            DoWithImageCache(BitmapImageCache.Stop);
            sFactory.Deinitialize();
            sCache.Dispose();
            // Done under the database lock, so lookups on other threads see null rather than a
            // closed database.
            lock (sDatabaseLock)
            {
                sDatabase.Close();
                sDatabase = null;
            }

            lock (sLock)
            {
                sBuckets.Clear();
                sStates.Clear();
            }

            lock (sViewBoxes)
            {
                sViewBoxes.Clear();
            }

            sProjectPath = null;
            CurrentWorkingState = WorkingState.Stopped;
        }

        #endregion start and stop

        #region assets

        public static string GetFullFilePath(Asset aAsset)
        {
            // Example: an asset without a partition and with file a.png gives
            // <project>/Assets/a.png; a null filename gives the bucket folder.
            return sProjectPath == null || aAsset == null ? null : Path.Combine(GetBucket(aAsset).RootFolderName, aAsset.AssetFilename ?? string.Empty);
        }

        public static string UriToFilePath(string aUri)
        {
            Uri uri;
            return !string.IsNullOrEmpty(aUri) && Uri.TryCreate(aUri, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : aUri;
        }

        public static bool IsWICSupportedFile(Asset aAsset)
        {
            return aAsset != null && FileCategory.GetCategory(aAsset.AssetFilename) == FileCategory.Names.Image;
        }

        /// <summary>
        /// Pending while the asset has queued work, Working while a job runs on it, then Ok or Error (its import
        /// failed); an asset the worker did not touch is Ok when its file is present. Unknown without an open project.
        /// </summary>
        public static AssetStateEx GetAssetState(Asset aAsset)
        {
            if (aAsset == null || sProjectPath == null)
            {
                return AssetStateEx.Unknown;
            }

            AssetStateEx state;
            lock (sLock)
            {
                if (sStates.TryGetValue(aAsset.Id, out state))
                {
                    return state;
                }
            }

            // GetBucket may create the bucket of a partition first seen here; the worker sets it
            // up on its next pass.
            if (GetBucket(aAsset).HasJobFor(aAsset.Id))
            {
                return AssetStateEx.Pending;
            }

            return File.Exists(GetFullFilePath(aAsset)) ? AssetStateEx.Ok : AssetStateEx.Error;
        }

        /// <summary>
        /// Pixel size of the image asset (from its stored metadata, else from the file's header); aWidth x aHeight
        /// when it cannot be found (0,0: an empty size).
        /// </summary>
        public static Size SafeGetImageSize(Asset aAsset, int aWidth, int aHeight)
        {
            try
            {
                ThumbnailInfo info = aAsset == null ? null : GetThumbnailInfo(aAsset.Id);
                // Stored info without its metadata flag counts as none, so the size is read from
                // the file header.
                if (info == null || !info.Flags.HasFlag(ThumbnailFlags.MetaDataPresent))
                {
                    string filename = GetFullFilePath(aAsset);
                    ImageMetaDataProvider provider = new ImageMetaDataProvider();
                    info = new ThumbnailInfo();
                    if (filename == null || !File.Exists(filename) || !provider.IsSupported(filename) || !provider.ExtractMetaData(filename, info))
                    {
                        info = null;
                    }
                }

                int width;
                int height;
                // Both values must parse and be positive, else the fallback below applies.
                if (info != null && int.TryParse(info.MetaData[AssetMetaDataKeys.ImageWidth], out width) && int.TryParse(info.MetaData[AssetMetaDataKeys.ImageHeight], out height) && width > 0 && height > 0)
                {
                    return new Size(width, height);
                }
            }
            catch (Exception _Exception)
            {
                Logger.DumpException(_Exception, "Failed to get the image size of asset 0x{0:X16}", aAsset.Id);
            }

            // The fallback needs both values positive: 100 x 0 gives 0 x 0, an empty size.
            return aWidth > 0 && aHeight > 0 ? new Size(aWidth, aHeight) : new Size(0, 0);
        }

        public static void InterruptAwareWait(int aMilliseconds)
        {
            // The result of WaitOne is dropped; callers can check AbortRequested to tell a stop
            // from an elapsed wait.
            sAbortEvent.WaitOne(aMilliseconds);
        }

        #endregion assets

        #region thumbnails

        /// <summary>
        /// Makes the thumbnail and metadata of the asset's file and stores them; false when the file has neither.
        /// </summary>
        public static bool CreateThumbnail(string aFullFilename, ulong aAssetId)
        {
            if (sProjectPath == null || !File.Exists(aFullFilename))
            {
                return false;
            }

            Asset asset = ModelRepository.Instance.GetModel<Asset>(aAssetId);
            ThumbnailInfo info = new ThumbnailInfo
            {
                Id = aAssetId,
                PartitionGuid = asset != null ? GetBucket(asset).PartitionGuid : Guid.Empty,
                FileExtension = Path.GetExtension(aFullFilename)
            };

            bool created = false;
            // Thumbnail and metadata are tried separately, so one failing does not skip the other;
            // created is true if either succeeds.
            try
            {
                created = sFactory.CreateThumbnail(aFullFilename, info);
            }
            catch (Exception _Exception)
            {
                Logger.DumpException(_Exception, "Failed to create the thumbnail of '{0}'", aFullFilename);
            }

            try
            {
                created |= sFactory.ExtractMetaData(aFullFilename, info);
            }
            catch (Exception _Exception)
            {
                Logger.DumpException(_Exception, "Failed to read the metadata of '{0}'", aFullFilename);
            }

            // Stored even when both steps failed, with whatever info holds.
            lock (sDatabaseLock)
            {
                sDatabase.SetEntry(aAssetId, info);
            }

            // Dropping the cached entry makes the next GetThumbnailInfo read the new one from the
            // database.
            sCache.Remove(aAssetId);
            RaiseStateChanged(aAssetId);
            return created;
        }

        public static HashSet<ulong> GetAvailableThumbnailIds(Guid aPartitionGuid)
        {
            lock (sDatabaseLock)
            {
                return sDatabase != null ? sDatabase.GetAvailableThumbnailIds(aPartitionGuid) : new HashSet<ulong>();
            }
        }

        public static void RemoveThumbnails(ICollection<ulong> aIds)
        {
            lock (sDatabaseLock)
            {
                if (sDatabase == null || aIds.Count == 0)
                {
                    return;
                }

                sDatabase.DeleteThumbs(aIds);
            }

            foreach (ulong id in aIds)
            {
                sCache.Remove(id);
            }
        }

        private static ThumbnailInfo GetThumbnailInfo(ulong aAssetId)
        {
            // Read once so that one cache object is both checked and filled; before the first
            // Start it is null and only the database is asked.
            ThumbnailCacheEx cache = sCache;
            ThumbnailInfo info = cache != null ? cache.GetEntry(aAssetId) : null;
            if (info != null)
            {
                return info;
            }

            lock (sDatabaseLock)
            {
                info = sDatabase != null ? sDatabase.GetEntry(aAssetId) : null;
            }

            if (info != null && cache != null)
            {
                cache.Add(aAssetId, info);
            }

            return info;
        }

        #endregion thumbnails

        #region preview image view boxes

        /// <summary>
        /// View box of the asset's image shown by aContainer: the whole image, kept until the cache is cleared.
        /// </summary>
        public static Rect GetPreviewImageViewBox(Asset aAsset, IModelWithPreviewImageViewBox aContainer)
        {
            Dictionary<object, Rect> boxes;
            Rect box;
            lock (sViewBoxes)
            {
                if (sViewBoxes.TryGetValue(aAsset.Id, out boxes) && boxes.TryGetValue(aContainer, out box))
                {
                    return box;
                }
            }

            // Read without the lock, as it may touch the file; an empty size returns Rect.Empty
            // uncached, so later calls try again.
            Size size = SafeGetImageSize(aAsset, 0, 0);
            if (size.Width <= 0 || size.Height <= 0)
            {
                return Rect.Empty;
            }

            // Example: a 640 x 480 image gives Rect(0, 0, 640, 480); concurrent callers may both
            // store it, and the later one wins.
            box = new Rect(0, 0, size.Width, size.Height);
            lock (sViewBoxes)
            {
                if (!sViewBoxes.TryGetValue(aAsset.Id, out boxes))
                {
                    sViewBoxes[aAsset.Id] = boxes = new Dictionary<object, Rect>();
                }

                boxes[aContainer] = box;
            }

            return box;
        }

        public static void ClearPreviewImageViewBoxCache(Asset aAsset)
        {
            lock (sViewBoxes)
            {
                sViewBoxes.Remove(aAsset.Id);
            }
        }

        public static void ClearPreviewImageViewBoxCache(ulong aAssetId, IModelWithPreviewImage aOwner)
        {
            Dictionary<object, Rect> boxes;
            lock (sViewBoxes)
            {
                if (sViewBoxes.TryGetValue(aAssetId, out boxes))
                {
                    boxes.Remove(aOwner);
                }
            }
        }

        #endregion preview image view boxes

        #region buckets and worker

        private static WorkerPartitionBucket GetBucket(Asset aAsset)
        {
            ModelReference<ProjPartitionModel> partition = aAsset.ProjectPartition;
            ulong partitionId = partition != null ? partition.Id : 0;
            lock (sLock)
            {
                WorkerPartitionBucket bucket;
                if (!sBuckets.TryGetValue(partitionId, out bucket))
                {
                    // Done under sLock, so one partition never gets two buckets; partition guid g
                    // gives the root folder <project>/Assets/g, and partition id 0 gives the
                    // Assets folder itself.
                    Guid partitionGuid = partitionId != 0 ? InstanceIdManager.GetOriginalGuid(partitionId) : Guid.Empty;
                    // NeedsSetup makes SelectJob set up a bucket created after Start before taking
                    // its jobs.
                    bucket = new WorkerPartitionBucket
                    {
                        PartitionId = partitionId,
                        PartitionGuid = partitionGuid,
                        PartitionType = PartitionType.Managed,
                        RootFolderName = partitionGuid == Guid.Empty
                                         ? Path.Combine(sProjectPath, cAssetsFolderName)
                                         : Path.Combine(sProjectPath, cAssetsFolderName, partitionGuid.ToString()),
                        NeedsSetup = true
                    };
                    sBuckets.Add(partitionId, bucket);
                }

                return bucket;
            }
        }

        private static List<WorkerPartitionBucket> GetBuckets()
        {
            lock (sLock)
            {
                // A copy sorted by ascending Priority, so callers iterate without the lock; lower
                // values are served first.
                return sBuckets.Values.OrderBy(aBucket => aBucket.Priority).ToList();
            }
        }

        private static void SetupBucket(WorkerPartitionBucket aBucket)
        {
            aBucket.SetupBucket();
            // Iterates a copy, so PendingAssetIds is not enumerated while StateChanged handlers
            // run.
            foreach (ulong id in aBucket.PendingAssetIds.ToArray())
            {
                SetState(id, AssetStateEx.Pending);
            }
        }

        private static void Work()
        {
            // Rechecked after each job or idle wait, so Stop ends the loop after at most the
            // current job.
            while (!AbortRequested)
            {
                AssetManagerJob job = CurrentWorkingState == WorkingState.Running ? SelectJob() : null;
                if (job == null)
                {
                    sWakeUpEvent.WaitOne(250);
                    continue;
                }

                RunJob(job);
            }
        }

        private static AssetManagerJob SelectJob()
        {
            // The first bucket that yields a job wins, so later buckets wait until earlier ones
            // run dry.
            foreach (WorkerPartitionBucket bucket in GetBuckets())
            {
                if (bucket.NeedsSetup)
                {
                    SetupBucket(bucket);
                }

                AssetManagerJob job = bucket.SelectJob();
                if (job != null)
                {
                    return job;
                }
            }

            return null;
        }

        private static void RunJob(AssetManagerJob aJob)
        {
            ulong id = aJob.AssetId;
            SetState(id, AssetStateEx.Working);

            bool done;
            try
            {
                done = aJob.Execute();
            }
            catch (Exception _Exception)
            {
                Logger.DumpException(_Exception, "Job {0} of asset 0x{1:X16} failed", aJob.GetType().Name, id);
                done = false;
            }

            // Checked before the retry rule, so an interrupted job is neither retried nor marked
            // Done.
            if (!done && (AbortRequested || CurrentWorkingState != WorkingState.Running))
            {
                // stopped in between: the job stays queued
                SetState(id, AssetStateEx.Pending);
                return;
            }

            // A retryable failure is moved to the end, so other jobs run before its next try.
            if (!done && aJob.CanRetry())
            {
                aJob.MoveToEnd();
                SetState(id, AssetStateEx.Pending);
                return;
            }

            // Example: a failed job without retry ends Ok if CompleteRequired is false and Error
            // if it is true; another queued job for the asset keeps it Pending.
            aJob.Done();
            SetState(id, aJob.Bucket.HasJobFor(id)
                         ? AssetStateEx.Pending
                         : aJob.CompleteRequired && (!done || aJob.HasError) ? AssetStateEx.Error : AssetStateEx.Ok);
        }

        private static void SetState(ulong aAssetId, AssetStateEx aState)
        {
            lock (sLock)
            {
                AssetStateEx state;
                if (sStates.TryGetValue(aAssetId, out state) && state == aState)
                {
                    return;
                }

                sStates[aAssetId] = aState;
            }

            // Raised after the lock is released, so handlers do not run holding sLock; an
            // unchanged state raises nothing.
            RaiseStateChanged(aAssetId);
        }

        private static void RaiseStateChanged(ulong aAssetId)
        {
            // Copied so that an unsubscribe on another thread between the check and the call
            // cannot make it null.
            Action<ulong> handler = StateChanged;
            if (handler != null)
            {
                handler(aAssetId);
            }
        }

        // the image brush cache needs WPF imaging, which Mono lacks: the asset jobs run without it
        private static void DoWithImageCache(Action aAction)
        {
            // Exceptions are logged and swallowed, so Start and Stop go on without the image
            // cache.
            try
            {
                aAction();
            }
            catch (Exception _Exception)
            {
                Logger.DumpException(_Exception, "The image brush cache is not available");
            }
        }

        #endregion buckets and worker
    }
}
