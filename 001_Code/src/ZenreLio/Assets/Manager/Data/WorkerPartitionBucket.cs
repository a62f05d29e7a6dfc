/*
 * Keeps the job queue for one project partition and reconciles the partition's folder with its
 * assets. Jobs sit in three ordered lists keyed by asset id, one list per JobPriority, and
 * PendingAssetIds mirrors their ids so duplicates are refused. The mJobs dictionary is the lock
 * for both. SelectJob reads the head of the most urgent non-empty list, and Done removes a
 * finished job. SetupBucket checks pending assets against top-level files, stored thumbnails and
 * source control state, queues import and thumbnail jobs, and deletes leftovers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elravo.ModelFramework;
using Elravo.ModelFramework.ProjectPartitioning;
using Elravo.SourceControl.Shared;
using ZenreLio.Assets.Manager;
using ZenreLio.Assets.Manager.Jobs;
using ZalreZo;
using ZalreZo.Data;
using ZalreZo.StaticUtils;


namespace ZenreLio.Assets.Manager.Data
{
  public class WorkerPartitionBucket
  {
    public Guid   PartitionGuid { get; set; }
    public ulong  PartitionId   { get; set; }
    public PartitionType PartitionType { get; set; }
    public string RootFolderName { get; set; }
    public BucketPriority Priority { get; set; }
    public bool NeedsSetup { get; set; }

    /// <summary>
    /// Holds one list per JobPriority, each created in the constructor, so indexing by any of the
    /// three priorities never misses. Each list maps an asset id to its job in insertion order. The
    /// dictionary is also the lock for every job and pending-id change.
    /// </summary>
    private readonly Dictionary<JobPriority, ListDictionary<ulong, AssetManagerJob>> mJobs;

    /// <summary>
    /// Holds the asset ids with a queued job. Before SetupBucket it may also hold collected ids
    /// that have no job yet. ClearPendingIds replaces the set rather than emptying it, so an
    /// earlier reference keeps the old set.
    /// </summary>
    public HashSet<ulong> PendingAssetIds { get; private set; }

    public WorkerPartitionBucket()
    {
      ClearPendingIds();

      PartitionGuid = Guid.Empty;
      
      mJobs = new Dictionary<JobPriority, ListDictionary<ulong, AssetManagerJob>>
      {
        { JobPriority.Urgent, new ListDictionary<ulong, AssetManagerJob>() },
        { JobPriority.Normal, new ListDictionary<ulong, AssetManagerJob>() },
        { JobPriority.Background, new ListDictionary<ulong, AssetManagerJob>() }
      };
    }


    public void ClearPendingIds()
    {
      PendingAssetIds = new HashSet<ulong>();
    }


    private void RebuildPendingIds()
    {
      ClearPendingIds();

      // Ids with no queued job drop out here.
      foreach (ListDictionary<ulong, AssetManagerJob> currJobList in mJobs.Values)
      {
        foreach (ulong currAssetId in currJobList.KeyList)
        {
          PendingAssetIds.Add(currAssetId);
        }
      }
    }


    public int GetJobCount()
    {
      return
        mJobs[JobPriority.Urgent].Count + 
        mJobs[JobPriority.Normal].Count + 
        mJobs[JobPriority.Background].Count;
    }


    /// <summary>
    /// Frees the asset id after removal, so a new job for that asset can be added.
    /// </summary>
    public void Done(AssetManagerJob aJob)
    {
      lock (mJobs)
      {
        RemoveJob(aJob);
        PendingAssetIds.Remove(aJob.AssetId);

        UpdatePriority();
      }
    }


    public void MoveToEnd(AssetManagerJob aJob)
    {
      lock (mJobs)
      {
        mJobs[aJob.Priority].SendToTail(aJob.AssetId);
      }
    }


    public void MoveToFront(AssetManagerJob aJob)
    {
      lock (mJobs)
      {
        mJobs[aJob.Priority].SendToHead(aJob.AssetId);
      }
    }


    public bool SetPriority(AssetManagerJob aJob, JobPriority aNewPriority)
    {
      lock (mJobs)
      {
        // Returns false when nothing changes or when the job is in no list. Otherwise the job is
        // re-added at the tail of the aNewPriority list.
        if (aJob.Priority == aNewPriority)
        {
          return false;
        }

        if (RemoveJob(aJob))
        {
          mJobs[aNewPriority][aJob.AssetId] = aJob;
          UpdatePriority();
          return true;
        }

        return false;
      }
    }


    public void AddJob(AssetManagerJob aJob, bool aAddAtFront = false, bool aForceAdd = false)
    {
      lock (mJobs)
      {
        aJob.Bucket = this; // don't forget :)

        ulong  assetId = aJob.AssetId;
        
        // A new id always queues the job. aForceAdd queues it even when the id is already pending,
        // which SetupBucket relies on because its candidate ids are pending before any job exists.
        // Otherwise the job is dropped and the type of the existing job is logged.
        if (PendingAssetIds.Add(assetId) || aForceAdd)
        {
          if (aAddAtFront)
          {
            mJobs[aJob.Priority].InsertAt(0, assetId, aJob);
          }
          else
          {
            mJobs[aJob.Priority].Add(assetId, aJob);
          }
          UpdatePriority();
        }
        else
        {
          var existOne = GetJobFor(aJob.AssetId, true);
          AssetManager.AppLogger.Attention("A {1}-job for aid {0} is already present", aJob.AssetId, existOne != null ? existOne.GetType().Name : "<no>");
        }
      }
    }


    /// <summary>
    /// Falls through Urgent, Normal and Background and returns null when all are empty. The job
    /// stays queued until Done removes it.
    /// </summary>
    public AssetManagerJob SelectJob()
    {
      lock (mJobs)
      {
        AssetManagerJob currJob = GetJob(JobPriority.Urgent);
        if (currJob != null)
        {
          return currJob;
        }

        currJob = GetJob(JobPriority.Normal);
        if (currJob != null)
        {
          return currJob;
        }

        currJob = GetJob(JobPriority.Background);

        return currJob;
      }
    }


    public bool HasJobFor(ulong aAssetId)
    {
      return PendingAssetIds.Contains(aAssetId);
    }


    public AssetManagerJob GetJobFor(ulong aAssetId, bool aIncludeBackground = true)
    {
      lock (mJobs)
      {
        AssetManagerJob                 job;
        ListDictionary<ulong, AssetManagerJob> jobs = mJobs[JobPriority.Urgent];

        if (jobs.TryGetValue(aAssetId, out job))
        {
          return job;
        }

        jobs = mJobs[JobPriority.Normal];

        if (jobs.TryGetValue(aAssetId, out job))
        {
          return job;
        }

        // The Background list is searched only when aIncludeBackground is true.
        if (!aIncludeBackground)
        {
          return null;
        }

        jobs = mJobs[JobPriority.Background];

        if (jobs.TryGetValue(aAssetId, out job))
        {
          return job;
        }

        return null;
      }
    }


    public void RemoveJobsFor(ulong aAssetId)
    {
      lock (mJobs)
      {
        PendingAssetIds.Remove(aAssetId);

        mJobs[JobPriority.Urgent].Remove(aAssetId);
        mJobs[JobPriority.Normal].Remove(aAssetId);
        mJobs[JobPriority.Background].Remove(aAssetId);
      }
    }


    public void DeleteAsset(Asset aAsset)
    {
      RemoveJobsFor(aAsset.Id);
    }


    public void AddThumbnailJob(ulong aId)
    {
      lock (mJobs)
      {
        // A queued job of any kind for the asset suppresses the thumbnail job.
        if (PendingAssetIds.Contains(aId))
        {
          return;
        }

        CreateThumbnailJob job = new CreateThumbnailJob(this, aId, JobPriority.Background);

        AddJob(job);
      }
    }


    public void AddImportJob(Asset aAsset, string aAlternateSource = null)
    {
      lock (mJobs)
      {
        ImportAssetJob job = new ImportAssetJob(this, aAsset.Id, aAlternateSource, JobPriority.Normal);

        AddJob(job);

        if (AssetManager.IsSingleUserProject)
        {
          return;
        }
      }
    }


    /// <summary>
    /// Tries the list for the job's recorded priority first, then each list in turn, so the entry
    /// is found even if it sits in another list.
    /// </summary>
    private bool RemoveJob(AssetManagerJob aJob)
    {
      if (aJob == null)
      {
        return false;
      }
      
      ListDictionary<ulong, AssetManagerJob> jobs;
      if (mJobs.TryGetValue(aJob.Priority, out jobs) && jobs.Remove(aJob.AssetId))
      {
        return true;
      }

      if (mJobs[JobPriority.Urgent].Remove(aJob.AssetId))
      {
        return true;
      }

      if (mJobs[JobPriority.Normal].Remove(aJob.AssetId))
      {
        return true;
      }

      if (mJobs[JobPriority.Background].Remove(aJob.AssetId))
      {
        return true;
      }

      return false;
    }


    /// <summary>
    /// Any urgent job sets Urgent. With no urgent jobs, Priority becomes Normal only while it
    /// equals default(BucketPriority); otherwise it keeps its current value.
    /// </summary>
    private void UpdatePriority()
    {
      int urgent = mJobs[JobPriority.Urgent].Count;

      if (urgent != 0)
      {
        Priority = BucketPriority.Urgent;
      }

      if (Priority == default(BucketPriority) && urgent == 0)
      {
        Priority = BucketPriority.Normal;
      }
    }


    public void SetupBucket(bool aCollectAsset = false)
    {
      // Only pending ids are matched below, so without aCollectAsset a partition asset missing
      // from PendingAssetIds protects neither its file nor its thumbnail.
      if (aCollectAsset)
      {
        CollectAssetsForBucket();
      }

      ModelRepository mainIndex = ModelRepository.Instance;
      
      if (PartitionType == PartitionType.Normal)
      {
        if (Directory.Exists(RootFolderName))
        {
          // Every top-level file starts as unused. Files matched to an asset or to a tracked file
          // are taken out, and the rest are deleted at the end.
          HashSet<string> unusedFiles = new HashSet<string>(Directory.GetFiles(RootFolderName, "*", SearchOption.TopDirectoryOnly));

          // Every stored thumbnail likewise starts as unused and is deleted unless a pending asset
          // claims it.
          HashSet<ulong> unusedThumbnails = AssetManager.GetAvailableThumbnailIds(PartitionGuid);

          // A single-user project has no source control state, so every asset path falls into the
          // untracked branch below.
          Dictionary<string, ScmFileInformation> assetPathStatus =
            AssetManager.IsSingleUserProject 
            ? new Dictionary<string, ScmFileInformation>()
            : SourceControlManager.Instance.GetLocalFilesInDirectoryInformation(null, RootFolderName);
        
          // Loops over a copy, because the loop removes ids from the set.
          foreach (ulong currAid in PendingAssetIds.ToArray())
          {
            Asset currAsset = mainIndex.GetModel<Asset>(currAid);

            if (currAsset == null)
            {
              PendingAssetIds.Remove(currAid);
              continue;
            }

            string currAssetPath = AssetManager.GetFullFilePath(currAsset);
            bool containedInUnusedFiles = unusedFiles.Remove(currAssetPath);
          
            ScmFileInformation expoInfo;
            if (!assetPathStatus.TryGetValue(currAssetPath, out expoInfo))
            {
              // The file is neither tracked nor on disk, so an import is queued, forced because
              // the id is already pending. Taking the id out here keeps any stored thumbnail and
              // prevents a thumbnail job below.
              if (!containedInUnusedFiles)
              {
                ImportAssetJob importJob = new ImportAssetJob(this, currAid, null, JobPriority.Normal);
                AddJob(importJob, false, true);

                // don't fille with a thumbnail here, since the asset is missing :)
                unusedThumbnails.Remove(currAid);
              }
            }
            else
            {
              assetPathStatus.Remove(currAssetPath); // if one remains in the end state, this signals a dangling file :)
            }

            // Example: asset 7 has its file present but no stored thumbnail, so it gets a
            // Background CreateThumbnailJob. An asset with a stored thumbnail, or with no file on
            // disk, gets none.
            if (!unusedThumbnails.Remove(currAid))
            {
              if (containedInUnusedFiles)
              {
                // is not in the hashset and it has an asset :) add some work
                CreateThumbnailJob job = new CreateThumbnailJob(this, currAid, JobPriority.Background);
                AddJob(job, false, true);
              }
            }
          }

          // any asset must be added, leaving unused files
          if (assetPathStatus.Count > 0)
          {
            // Tracked files that match no pending asset are kept on disk.
            foreach (KeyValuePair<string, ScmFileInformation> keyValuePair in assetPathStatus)
            {
              if (keyValuePair.Value.NodeKind == ScmNodeKind.File)
              {
                unusedFiles.Remove(keyValuePair.Key);
              }
            }
          }

          if (unusedThumbnails.Count > 0)
          {
            AssetManager.RemoveThumbnails(unusedThumbnails);
          }

          if (unusedFiles.Count > 0)
          {
            DeleteUnusedFiles(unusedFiles);
          }
        }
        else
        {
          Directory.CreateDirectory(RootFolderName);
        }
      }

      // Runs for every partition type. Ids that got no job are dropped.
      RebuildPendingIds();
      
      NeedsSetup = false;
    }


    public void CollectAssetsForBucket()
    {
      ProjPartitionTypeRestrictedModel partition = ModelRepository.Instance.GetModel<ProjPartitionTypeRestrictedModel>(PartitionId);

      foreach (ulong id in partition.BusinessModels)
      {
        Asset asset = ModelRepository.Instance.GetModel<Asset>(id);
        if (asset == null)
        {
          continue;
        }

        PendingAssetIds.Add(id);
      }
    }


    public List<ulong> GetPendingJobs(bool aStrict)
    {
      lock (mJobs)
      {
        if (aStrict)
        {
          // Strict mode returns every pending id; otherwise it returns only ids whose job has
          // CompleteRequired set.
          return new List<ulong>(PendingAssetIds);
        }

        var list = new List<ulong>();
        foreach (ulong aid in PendingAssetIds)
        {
          AssetManagerJob job = GetJobFor(aid);
          if (job.CompleteRequired)
          {
            list.Add(aid);
          }
        }

        return list;
      }
    }


    public bool HasPendingJob(bool aIncludeThumbnailChecks)
    {
      lock (mJobs)
      {
        foreach (var p in mJobs)
        {
          ListDictionary<ulong, AssetManagerJob> dict = p.Value;
          foreach (AssetManagerJob job in dict.Values)
          {
            // With aIncludeThumbnailChecks, any job returns true; otherwise a job must have
            // CompleteRequired. An empty queue gives false.
            if (job.CompleteRequired || aIncludeThumbnailChecks)
            {
              return true;
            }
          }
        }
        return false;
      }
    }


    /// <summary>
    /// Returns empty lists for non-Normal partitions or a missing folder. Unlike SetupBucket, it
    /// checks every partition asset, compares paths case-insensitively and queues no jobs. It still
    /// deletes unused thumbnails and files at the end.
    /// </summary>
    public void GetAssetScmCommands(out List<string> aToRevertList, out List<string> aToDeleteList, out List<string> aToAddList)
    {
      aToRevertList = new List<string>();
      aToDeleteList = new List<string>();
      aToAddList    = new List<string>();

      if (PartitionType != PartitionType.Normal)
      {
        return;
      }

      // the Root directory is not present => no revert :)
      if (!Directory.Exists(RootFolderName))
      {
        return;
      }

      ILogger         logger    = AssetManager.Logger;

      // variables naming convention [to|has][Revert|Delete|Add|Unused]List

      HashSet<string> hasUnusedFileList = new HashSet<string>(Directory.GetFiles(RootFolderName, "*", SearchOption.TopDirectoryOnly), StringComparer.InvariantCultureIgnoreCase);

      Dictionary<string, ScmFileInformation> hasRevertList = AssetManager.IsSingleUserProject
        ? new Dictionary<string, ScmFileInformation>()
        : SourceControlManager.Instance.GetLocalFilesInDirectoryInformation(null, RootFolderName);

      HashSet<ulong> hasUnusedThumbList = AssetManager.GetAvailableThumbnailIds(PartitionGuid);
      
      ProjPartitionTypeRestrictedModel partition = ModelRepository.Instance.GetModel<ProjPartitionTypeRestrictedModel>(PartitionId);

      foreach (ulong id in partition.BusinessModels)
      {
        Asset asset = ModelRepository.Instance.GetModel<Asset>(id);
        if (asset == null)
        {
          continue;
        }

        // Every existing asset keeps its thumbnail, even when its file is absent.
        hasUnusedThumbList.Remove(id);
        
        string currAssetPath = AssetManager.GetFullFilePath(asset);
        bool containedInUnusedFiles = hasUnusedFileList.Remove(currAssetPath);

        ScmFileInformation expoInfo;
        if (!hasRevertList.TryGetValue(currAssetPath, out expoInfo))
        {
          // Example: an asset whose file is in the folder but unknown to source control lands in
          // aToAddList.
          if (containedInUnusedFiles)
          {
            aToAddList.Add(currAssetPath);
          }
        }
        else
        {
          hasRevertList.Remove(currAssetPath); // if one remains in the end state, this signals a dangling file :)
        }
      }

      if (hasRevertList.Count > 0)
      {
        foreach (KeyValuePair<string, ScmFileInformation> keyValuePair in hasRevertList)
        {
          // A tracked file left here matches no asset. It is spared from local deletion, reverted
          // unless it is only scheduled for add, and always listed for delete, each by its working
          // copy filename.
          if (keyValuePair.Value.NodeKind == ScmNodeKind.File)
          {
            hasUnusedFileList.Remove(keyValuePair.Key);

            if (keyValuePair.Value.Schedule != ScmSchedule.Add)
            {
              // was not new or added, therefore needs a revert
              aToRevertList.Add(keyValuePair.Value.WorkingCopyFullFilename);
            }

            aToDeleteList.Add(keyValuePair.Value.WorkingCopyFullFilename);
          }
        }
      }

      // Counts are logged before the deletions below, so Unused Files and Unused Thumbs show what
      // is about to be removed.
      if (logger != null && !(logger is ZalreZo.Logger.DummyLogger))
      {
        logger.Info("Result for GetAssetScmCommands for Partition '{0}' ({1})'", PartitionGuid,
                    ProjPartitionHelper.GetPartitionFullPath(
                      ModelRepository.Instance.GetModel<ProjPartitionTypeRestrictedModel>(PartitionId)));

        logger.Info("Reverts: {0}, Adds: {1}, Deletes: {2}, Unused Files: {3}, Unused Thumbs: {4}",
                    aToRevertList.Count, aToAddList.Count, aToDeleteList.Count, hasUnusedFileList.Count, hasUnusedThumbList.Count);

        DumpList(logger, aToRevertList, "Files in Revert list");
        DumpList(logger, aToAddList,    "Files in Add list");
        DumpList(logger, aToDeleteList, "Files in Delete list");
      }

      if (hasUnusedThumbList.Count > 0)
      {
        AssetManager.RemoveThumbnails(hasUnusedThumbList);
      }

      if (hasUnusedFileList.Count > 0)
      {
        DeleteUnusedFiles(hasUnusedFileList);
      }
    }


    /// <summary>
    /// If reading jobs[0] throws KeyNotFoundException, RemoveAt(0) drops that head and the read is
    /// retried. The loop ends with a job or, once the list is empty, with null.
    /// </summary>
    private AssetManagerJob GetJob(JobPriority aPriority)
    {
      ListDictionary<ulong, AssetManagerJob> jobs = mJobs[aPriority];

      while (true)
      {
        try
        {
          return jobs.Count == 0
                 ? null
                 : jobs[0];
        }
        catch (KeyNotFoundException)
        {
          jobs.RemoveAt(0);
        }
      }
    }


    /// <summary>
    /// Deletes top-level files that belong to no existing partition asset, compared
    /// case-insensitively. Source control state and thumbnails are not considered.
    /// </summary>
    public void CleanUpDirectory()
    {
      if (PartitionType != PartitionType.Normal)
      {
        return;
      }

      // the Root directory is not present => no revert :)
      if (!Directory.Exists(RootFolderName))
      {
        return;
      }

      HashSet<string> hasUnusedFileList = new HashSet<string>(Directory.GetFiles(RootFolderName, "*", SearchOption.TopDirectoryOnly), StringComparer.InvariantCultureIgnoreCase);
      ProjPartitionTypeRestrictedModel partition = ModelRepository.Instance.GetModel<ProjPartitionTypeRestrictedModel>(PartitionId);

      foreach (var aid in partition.BusinessModels)
      {
        var asset = ModelRepository.Instance.GetModel<Asset>(aid);
        if (asset == null)
        {
          continue;
        }

        var fullPath = AssetManager.GetFullFilePath(asset);
        hasUnusedFileList.Remove(fullPath);
      }

      DeleteUnusedFiles(hasUnusedFileList);
    }


    private void DeleteUnusedFiles(IEnumerable<string> aFiles)
    {
      foreach (string currFile in aFiles)
      {
        string s = currFile;
        DebugUtils.DoGracefully(() => FileUtils.HardDeleteFile(s));
      }
    }


    private void DumpList(ILogger aLogger, IEnumerable<string> aFiles, string aText)
    {
      if (aFiles == null)
      {
        return;
      }

      // Writes the heading and then each path indented by two spaces. A null list writes nothing.
      aLogger.Debug(aText);
      foreach (string currPath in aFiles)
      {
        aLogger.Debug("  " + currPath);
      }
    }

  }
}
