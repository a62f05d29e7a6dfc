/*
 * Builds the thumbnail for one asset's file under the bucket's root folder and, when that
 * succeeds, clears the asset's cached preview image. Execute always returns true and marks the job
 * finished before doing any work, so a deleted asset or a failure still ends the job; failures are
 * only logged and flagged through HasError.
 */
namespace ZenreLio.Assets.Manager.Jobs
{
    using System;
    using System.IO;

    using Elravo.ModelFramework;
    using ZenreLio.Assets.Manager.Data;
    using ZalreZo.Data;
    using ZalreZo.Manifests;

    public class CreateThumbnailJob : AssetManagerJob
    {
        /// <summary>
        /// Defaults to Background priority and is not required to complete.
        /// </summary>
        public override bool CompleteRequired { get { return false; } }

        public CreateThumbnailJob(WorkerPartitionBucket aOwner, ulong aAssetId, JobPriority aPriority = JobPriority.Background)
            : base(aOwner, aAssetId, aPriority)
        {
        }

        public override bool Execute()
        {
            string filename = null;
            try
            {
                HasFinished = true;

                Asset asset = ModelRepository.Instance.GetModel<Asset>(AssetId);
                if (asset == null)
                {
                    return true;
                }

                filename = Path.Combine(Bucket.RootFolderName, asset.AssetFilename);
                if (AssetManager.CreateThumbnail(filename, AssetId))
                {
                    AssetManager.ClearPreviewImageViewBoxCache(asset);
                }
            }
            catch (Exception _Exception)
            {
                ApplicationManifest.GetLogger().DumpException(_Exception, "Failed to thumbnail file '{0}'", filename);
                HasError = true;
            }

            return true;
        }
    }
}
