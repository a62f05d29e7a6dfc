/*
 * Copies an asset's source file into the bucket's root folder, writing first to a '.importing'
 * file and renaming it to the asset filename once the copy ends. The copy checks the manager's
 * abort and working-state flags as it goes. An abort or error deletes the temporary file, while a
 * successful rename marks that a thumbnail is needed, which AddFollowUpJob turns into a
 * CreateThumbnailJob. Execute returns true on success or when the asset no longer exists, and
 * false when the source is missing, the copy is aborted or the rename fails.
 */
namespace ZenreLio.Assets.Manager.Jobs
{
    using System;
    using System.IO;

    using Elravo.ModelFramework;
    using ZenreLio.Assets.Manager.Data;
    using ZalreZo.Data;
    using ZalreZo.Manifests;
    using ZalreZo.StaticUtils;

    public class ImportAssetJob : AssetManagerJob
    {
        private bool mNeedThumbnail;
        private int mRetryCount;
        private readonly string mAlternateSource;
        private static byte[] sImportBuffer;
        public override bool CompleteRequired { get { return true; } }
        /// <summary>
        /// A single 81920-byte buffer created on first use and shared by every instance through the
        /// static field.
        /// </summary>
        private byte[] ImportBuffer { get { return sImportBuffer ?? (sImportBuffer = new byte[81920]); } }

        public ImportAssetJob(WorkerPartitionBucket aOwner, ulong aAssetId, string aAlternateSource, JobPriority aPriority = JobPriority.Normal)
            : base(aOwner, aAssetId, aPriority)
        {
            mNeedThumbnail = false;
            mAlternateSource = aAlternateSource;
            mRetryCount = 5;
        }

        /// <summary>
        /// Starts at 5, so the first four calls return true and the fifth drops the count to 0 and
        /// returns false; an Execute at 0 then ends the job at once as finished.
        /// </summary>
        public override bool CanRetry()
        {
            --mRetryCount;
            return mRetryCount > 0;
        }

        public override bool Execute()
        {
            if (mRetryCount == 0)
            {
                HasFinished = true;
                return true;
            }

            Asset asset = ModelRepository.Instance.GetModel<Asset>(AssetId);
            if (asset == null)
            {
                mNeedThumbnail = false;
                return true;
            }

            string sourceFilename = AssetManager.UriToFilePath(asset.OriginalSource);
            // A non-empty alternate source replaces the path derived from the asset's original
            // source.
            if (!string.IsNullOrEmpty(mAlternateSource))
            {
                sourceFilename = mAlternateSource;
            }

            string targetFullFilename = Path.Combine(Bucket.RootFolderName, asset.AssetFilename);
            string tempFullFilename = targetFullFilename + ".importing";

            FileStream sourceFile = null;
            FileStream tempFile = null;
            bool aborted = false;

            try
            {
                FileInfo sourceFileInfo = new FileInfo(sourceFilename);
                if (!sourceFileInfo.Exists)
                {
                    this.HasError = true;
                    return false;
                }

                sourceFile = File.Open(sourceFilename, FileMode.Open, FileAccess.Read);
                tempFile = File.Open(tempFullFilename, FileMode.OpenOrCreate, FileAccess.Write);
                // Resumes a partial copy, since OpenOrCreate keeps existing bytes: if a temporary
                // file of 163840 bytes remains, the source is read from offset 163840 and new
                // bytes are appended.
                long resumePosition = tempFile.Seek(0, SeekOrigin.End);
                sourceFile.Seek(resumePosition, SeekOrigin.Begin);

                DateTime lastCheck = DateTime.UtcNow;
                byte[] buffer = this.ImportBuffer;
                do
                {
                    int read = sourceFile.Read(buffer, 0, buffer.Length);

                    if (read <= 0)
                    {
                        // end of file reached
                        break;
                    }

                    tempFile.Write(buffer, 0, read);

                    // this import may be breaking user interaction, so we need to be aware of user operations
                    // all other background processes should wait asynchronously as one of the two state flags are set
                    DateTime now = DateTime.UtcNow;
                    // The flags are checked at most once per 250 ms; a suspend, stop or abort
                    // request ends the loop after the current buffer is written.
                    if ((now - lastCheck).TotalMilliseconds > 250)
                    {
                        lastCheck = now;
                        if ( AssetManager.AbortRequested ||
                             AssetManager.CurrentWorkingState == AssetManager.WorkingState.Suspended ||
                             AssetManager.CurrentWorkingState == AssetManager.WorkingState.Stopping )
                        {
                            aborted = true;
                        }
                    }
                } while (!aborted);

                // Reached after a full copy and also after an abort by flag, so an aborted job
                // still counts as finished; a thrown exception skips this.
                HasFinished = true;
            }
            catch (Exception _Exception)
            {
                ApplicationManifest.GetLogger().DumpException(_Exception, "Failed to import Asset '{0}' from source '{1}'", asset.DisplayName, sourceFilename);
                aborted = true;
                HasError = true;
            }
            finally
            {
                if (sourceFile != null)
                {
                    sourceFile.Close();
                }

                if (tempFile != null)
                {
                    tempFile.Close();
                }

                // Deleting the partial file on abort or error means the next run starts from
                // offset 0 rather than resuming.
                if (aborted)
                {
                    mNeedThumbnail = false;
                    DebugUtils.DoGracefully(() =>
                                            {
                                                if (File.Exists(tempFullFilename))
                                                {
                                                    FileUtils.DoWithIoRetry(() => FileUtils.HardDeleteFile(tempFullFilename));
                                                }
                                            });

                }
            }

            if (aborted)
            {
                return false;
            }

            try
            {
                // An existing target is removed first because File.Move fails when the destination
                // exists.
                if (File.Exists(targetFullFilename))
                {
                    FileUtils.DoWithIoRetry(() => FileUtils.HardDeleteFile(targetFullFilename));
                }

                FileUtils.DoWithIoRetry(() => File.Move(tempFullFilename, targetFullFilename));
                // Set only after the rename succeeds, so a thumbnail is requested only for a
                // complete file.
                mNeedThumbnail = true;
            }
            catch (Exception _Exception)
            {
                ApplicationManifest.GetLogger().DumpException(_Exception, "Failed to move temporary file '{0}' to final name '{1}'", tempFullFilename, targetFullFilename);
                this.HasError = true;
                return false;
            }

            return true;
        }

        public override void AddFollowUpJob()
        {
            if (this.HasError || !mNeedThumbnail)
            {
                return;
            }

            // A background import keeps its thumbnail in the background; any other priority queues
            // it at AboveNormal.
            CreateThumbnailJob createThumb = new CreateThumbnailJob(Bucket, AssetId, Priority == JobPriority.Background ? JobPriority.Background : JobPriority.AboveNormal);

            Bucket.AddJob(createThumb, true, false);
        }
    }
}
