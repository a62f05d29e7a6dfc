/*
 * Exercises the asset side of the program against real temporary folders and SQLite files: the
 * thumbnail database (reached by reflection through Store), its in-memory LRU cache, the worker
 * bucket's job order, the import job, the manager's startup reconciliation, the image type
 * constraint and the bitmap cache cap. Each test makes its own folders with NewDir and builds
 * models through the example program's NewProject. AssetManager and CommandLineParams are static,
 * so the tests that touch them stop the manager in finally or reset the parameters at the end.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Elravo.ModelFramework;
using Elravo.ModelFramework.Serialization;
using Xunit;
using ZalreZo;
using ZalreZo.Data;
using ZenreLio.Assets;
using ZenreLio.Assets.Manager;
using ZenreLio.Assets.Manager.Data;
using ZenreLio.Assets.Manager.Jobs;
using ZenreLio.Assets.Tools;

namespace ZenreLio.Tests.Assets
{
  public class AssetTests
  {
    /// <summary>
    /// A Guid in the name gives each test its own folder, so stores and files from different tests
    /// do not meet.
    /// </summary>
    private static string NewDir()
    {
      string lDir = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(lDir);
      return lDir;
    }

    /// <summary>
    /// The start test reads these sizes back through SafeGetImageSize and the stored thumbnail's
    /// dimensions.
    /// </summary>
    private static void WritePng(string aFile, int aWidth, int aHeight)
    {
      using (var lBitmap = new Bitmap(aWidth, aHeight, PixelFormat.Format24bppRgb))
      {
        using (var lGraphics = Graphics.FromImage(lBitmap))
          lGraphics.Clear(Color.CadetBlue);
        lBitmap.Save(aFile, ImageFormat.Png);
      }
    }

    /// <summary>
    /// Single throws unless the project has exactly one AssetsFolder; aOriginalSource may be a file
    /// URI, a plain path or null, as the tests below use all three.
    /// </summary>
    private static Asset AddAsset(HierarchicalModel aProject, string aFilename, string aOriginalSource)
    {
      var lFolder = aProject.Children.OfType<AssetsFolder>().Single();
      var lAsset = ModelGenerator.Make<Asset>(lFolder, aA => { aA.AssetFilename = aFilename; aA.OriginalSource = aOriginalSource; });
      lFolder.Children.Add(lAsset);
      return lAsset;
    }

    // the thumbnail store is internal to ZenreLio: reached by reflection
    private class Store
    {
      /// <summary>
      /// Looked up by full name in the assembly that defines AssetManager.
      /// </summary>
      private static readonly Type sType = typeof(AssetManager).Assembly.GetType("ZenreLio.Assets.Manager.Data.ThumbnailDatabase");
      /// <summary>
      /// The true argument lets Activator use a non-public parameterless constructor.
      /// </summary>
      private readonly object mDb = Activator.CreateInstance(sType, true);
      public Store(string aDir) { Call("Open", aDir); }
      /// <summary>
      /// GetMethod by name alone, so each method called through here must be public and not
      /// overloaded, or it returns null or throws AmbiguousMatchException.
      /// </summary>
      public object Call(string aName, params object[] aArgs) { return sType.GetMethod(aName).Invoke(mDb, aArgs); }
      public ThumbnailInfo Get(ulong aId) { return (ThumbnailInfo)Call("GetEntry", aId); }
      public HashSet<ulong> Ids(Guid aPartition) { return (HashSet<ulong>)Call("GetAvailableThumbnailIds", aPartition); }
    }

    /// <summary>
    /// The blob is the bytes 0, 1, 2 and so on, wrapping at 256, with fixed 96x48 size, both flags,
    /// .png and an ImageWidth of 640, so a read-back compares field by field with a fresh Entry of
    /// the same blob size; Id is left unset.
    /// </summary>
    private static ThumbnailInfo Entry(Guid aPartition, int aBlobSize)
    {
      var lInfo = new ThumbnailInfo { PartitionGuid = aPartition, ThumbnailBlob = Enumerable.Range(0, aBlobSize).Select(i => (byte)i).ToArray(), ThumbnailWidth = 96, ThumbnailHeight = 48, Flags = ThumbnailFlags.CustomThumbnailPresent | ThumbnailFlags.MetaDataPresent, FileExtension = ".png" };
      lInfo.MetaData[AssetMetaDataKeys.ImageWidth] = "640";
      return lInfo;
    }

    /// <summary>
    /// Pooling is off so no pooled connection keeps Assets.sqlite open after the query;
    /// Convert.ToString turns a null result into an empty string.
    /// </summary>
    private static string Scalar(string aDir, string aSql)
    {
      using (var lConnection = new SQLiteConnection("Data Source=" + Path.Combine(aDir, "Assets.sqlite") + ";Pooling=False"))
      {
        lConnection.Open();
        using (var lCommand = new SQLiteCommand(aSql, lConnection))
          return Convert.ToString(lCommand.ExecuteScalar());
      }
    }

    [Fact]
    public void ThumbnailStoreWritesReadsMovesBetweenPartitionsAndDeletes()
    {
      string lDir = NewDir();
      Guid lA = Guid.NewGuid(), lB = Guid.NewGuid();
      var lStore = new Store(lDir);
      Assert.True(File.Exists(Path.Combine(lDir, "Assets.sqlite")));
      lStore.Call("SetEntry", 11UL, Entry(lA, 300));
      lStore.Call("SetEntry", 12UL, Entry(lA, 10));
      lStore.Call("SetEntry", 13UL, Entry(lA, 10));
      var lUpdate = Entry(lA, 20);
      lUpdate.ThumbnailWidth = 64;
      lStore.Call("SetEntry", 13UL, lUpdate);                                  // an existing row is updated

      ThumbnailInfo lRead = lStore.Get(11);
      Assert.Equal(Entry(lA, 300).ThumbnailBlob, lRead.ThumbnailBlob);
      // Entry never sets Id, so the 11 read back comes from the row's key.
      Assert.Equal(new object[] { 11UL, lA, 96, 48, ThumbnailFlags.CustomThumbnailPresent | ThumbnailFlags.MetaDataPresent, ".png", "640" },
                   new object[] { lRead.Id, lRead.PartitionGuid, lRead.ThumbnailWidth, lRead.ThumbnailHeight, lRead.Flags, lRead.FileExtension, lRead.MetaData[AssetMetaDataKeys.ImageWidth] });
      Assert.Equal(64, lStore.Get(13).ThumbnailWidth);
      // An id with no row gives null rather than throwing.
      Assert.Null(lStore.Get(99));

      // Move takes a list and moves 11 and 12 from A to B, leaving only 13 in A.
      lStore.Call("Move", new List<ulong> { 11, 12 }, lA, lB);
      Assert.Equal(new ulong[] { 13 }, lStore.Ids(lA));
      Assert.Equal(new ulong[] { 11, 12 }, lStore.Ids(lB).OrderBy(i => i));
      // RelocateEntries takes an array and goes the other way, bringing 12 back to A.
      lStore.Call("RelocateEntries", new ulong[] { 12 }, lB, lA);
      Assert.Equal(new ulong[] { 12, 13 }, lStore.Ids(lA).OrderBy(i => i));

      lStore.Call("DeleteThumbs", new List<ulong> { 11 });
      lStore.Call("DeleteThumbs", new List<ulong> { 12, 13 });
      // The top bit set puts these ids above long.MaxValue; the read-back checks such an id
      // returns unchanged.
      const ulong cTopBitId = 0x8000000000000011UL;
      lStore.Call("SetEntry", cTopBitId, Entry(lA, 10));
      lStore.Call("SetEntry", cTopBitId + 1, Entry(lA, 10));
      Assert.Equal(cTopBitId, lStore.Get(cTopBitId).Id);
      lStore.Call("DeleteThumbs", new List<ulong> { cTopBitId, cTopBitId + 1 });
      // All five remaining ids are deleted, so no key is left.
      Assert.Empty((HashSet<ulong>)lStore.Call("GetKeys"));
      lStore.Call("Close");
    }

    [Fact]
    public void ThumbnailStoreIsRebuiltWhenOlderAndVacuumedWhenMostPagesAreFree()
    {
      string lDir = NewDir();
      string lFile = Path.Combine(lDir, "Assets.sqlite");
      var lStore = new Store(lDir);
      // 200 rows of 8000-byte blobs, about 1.6 MB, of which 190 are deleted, leave 10 rows and
      // mostly free pages.
      for (ulong i = 1; i <= 200; i++)
        lStore.Call("SetEntry", i, Entry(Guid.Empty, 8000));
      lStore.Call("DeleteThumbs", Enumerable.Range(1, 190).Select(i => (ulong)i).ToList());
      lStore.Call("Close");
      long lBefore = new FileInfo(lFile).Length;

      lStore = new Store(lDir);                                                  // more than half the pages free: vacuum
      lStore.Call("Close");
      // The file must shrink below a quarter of its size; the 10 rows left hold about 80 KB of
      // blobs.
      Assert.True(new FileInfo(lFile).Length * 4 < lBefore, lBefore + " -> " + new FileInfo(lFile).Length);
      Assert.Equal("10", Scalar(lDir, "SELECT COUNT(*) FROM Assets"));

      // Lowering MinorVersion makes the next open see an older schema.
      Scalar(lDir, "UPDATE About SET MinorVersion=2");
      lStore = new Store(lDir);                                                  // older schema: dropped and made anew
      Assert.Empty((HashSet<ulong>)lStore.Call("GetKeys"));
      lStore.Call("Close");
      // After the rebuild the About table holds 3 again.
      Assert.Equal("3", Scalar(lDir, "SELECT MinorVersion FROM About"));
    }

    [Fact]
    public void ThumbnailCacheDropsTheLeastRecentlyUsedPastItsCap()
    {
      var lCache = new ThumbnailCacheEx();
      for (ulong i = 1; i <= 100; i++)
        lCache.Add(i, new ThumbnailInfo { Id = i });
      Assert.NotNull(lCache.GetEntry(1));                                        // used: now the most recent
      // With the cap at 100, these two adds evict the two least recently used, 2 and 3, since 1
      // was just read.
      lCache.Add(101, new ThumbnailInfo { Id = 101 });
      lCache.Add(102, new ThumbnailInfo { Id = 102 });

      // 4 survives because only two evictions happened.
      Assert.True(lCache.HasEntry(1) && lCache.HasEntry(101) && lCache.HasEntry(102) && lCache.HasEntry(4));
      Assert.False(lCache.HasEntry(2) || lCache.HasEntry(3));
      // Exactly 100 of the 102 ids remain, which pins the cap at 100.
      Assert.Equal(100, Enumerable.Range(1, 102).Count(i => lCache.HasEntry((ulong)i)));
    }

    [Fact]
    public void BucketPicksUrgentThenNormalThenBackgroundAndReorders()
    {
      var lBucket = new WorkerPartitionBucket();
      var lThumbA = new CreateThumbnailJob(lBucket, 1);
      var lThumbB = new CreateThumbnailJob(lBucket, 2);
      var lImport = new ImportAssetJob(lBucket, 3, null);
      var lAbove = new CreateThumbnailJob(lBucket, 4, JobPriority.AboveNormal);
      foreach (AssetManagerJob lJob in new AssetManagerJob[] { lThumbA, lThumbB, lImport, lAbove })
        lBucket.AddJob(lJob);
      lBucket.AddJob(new ImportAssetJob(lBucket, 1, null));                      // one job per asset
      // Four jobs: the second job for asset 1 was not added.
      Assert.Equal(4, lBucket.GetJobCount());
      // The one AboveNormal job makes the whole bucket Urgent.
      Assert.Equal(BucketPriority.Urgent, lBucket.Priority);

      // AboveNormal goes first, then the import ahead of the thumbnails although it was added
      // after them.
      Assert.Same(lAbove, lBucket.SelectJob());
      lAbove.Done();
      // Done removes the job from the bucket.
      Assert.False(lBucket.HasJobFor(4));
      Assert.Same(lImport, lBucket.SelectJob());
      lImport.Done();
      Assert.Same(lThumbA, lBucket.SelectJob());
      // MoveToEnd and MoveToFront reorder jobs of the same priority.
      lThumbA.MoveToEnd();
      Assert.Same(lThumbB, lBucket.SelectJob());
      lThumbA.MoveToFront();
      Assert.Same(lThumbA, lBucket.SelectJob());
      // B's default priority ranks below Normal, since setting Normal lifts it past A, which sits
      // at the front.
      lThumbB.SetPriority(JobPriority.Normal);
      Assert.Same(lThumbB, lBucket.SelectJob());
    }

    [Fact]
    public void ImportJobResumesTheCopyRetriesAndQueuesTheThumbnail()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      string lDir = NewDir();
      string lSource = Path.Combine(lDir, "source.png");
      // 300000 bytes of i mod 251, so the source's bytes 3 and 4 are 3 and 4.
      File.WriteAllBytes(lSource, Enumerable.Range(0, 300000).Select(i => (byte)(i % 251)).ToArray());
      var lAsset = AddAsset(lProject, "a.png", new Uri(lSource).AbsoluteUri);
      var lBucket = new WorkerPartitionBucket { RootFolderName = NewDir() };
      string lTarget = Path.Combine(lBucket.RootFolderName, "a.png");
      File.WriteAllBytes(lTarget + ".importing", new byte[] { 7, 7, 7 });       // an earlier run copied three bytes

      var lJob = new ImportAssetJob(lBucket, lAsset.Id, null);
      lBucket.AddJob(lJob);
      Assert.True(lJob.Execute());
      byte[] lCopied = File.ReadAllBytes(lTarget);
      Assert.Equal(300000, lCopied.Length);
      // The copy continued at offset 3, the length of the .importing file, so bytes 3 and 4 follow
      // the stale 7s instead of a restart from 0.
      Assert.Equal(new byte[] { 7, 7, 7, 3, 4 }, lCopied.Take(5));               // resumed after the three bytes
      Assert.False(File.Exists(lTarget + ".importing"));
      lJob.Done();
      AssetManagerJob lNext = lBucket.SelectJob();
      // A finished import queues a thumbnail job for the same asset at AboveNormal.
      Assert.IsType<CreateThumbnailJob>(lNext);
      Assert.Equal(new object[] { lAsset.Id, JobPriority.AboveNormal }, new object[] { lNext.AssetId, lNext.Priority });

      // A plain path to a file that does not exist.
      var lMissing = new ImportAssetJob(lBucket, AddAsset(lProject, "b.png", Path.Combine(lDir, "gone.png")).Id, null);
      Assert.False(lMissing.Execute());
      Assert.True(lMissing.HasError);
      // Five calls give four trues and then false: the failed job allows four retries.
      Assert.Equal(new[] { true, true, true, true, false }, Enumerable.Range(0, 5).Select(i => lMissing.CanRetry()));
    }

    [Fact]
    public void StartReconcilesTheAssetFolderImportsAndStoresThumbnails()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      string lProjectDir = NewDir();
      string lAssetsDir = Path.Combine(lProjectDir, "Assets");
      Directory.CreateDirectory(lAssetsDir);
      string lSource = Path.Combine(NewDir(), "wide.png");
      WritePng(lSource, 256, 128);
      // present.png is already in the folder; stray.txt belongs to no asset.
      WritePng(Path.Combine(lAssetsDir, "present.png"), 40, 30);
      File.WriteAllText(Path.Combine(lAssetsDir, "stray.txt"), "no asset");
      try
      {
        // A first start on the empty project stores a thumbnail under id 4242, which no asset has;
        // the check below of only two ids shows the later start drops it.
        AssetManager.Start(lProjectDir);
        AssetManager.CreateThumbnail(Path.Combine(lAssetsDir, "present.png"), 4242);   // a thumbnail of no asset
        AssetManager.Stop();

        AddAsset(lProject, "wide.png", lSource);
        AddAsset(lProject, "present.png", null);
        // Saved and reopened so the manager starts through the program's open path with both
        // assets known.
        ProjectStore.Save(lProject, Path.Combine(lProjectDir, ZenreLio.Example.Program.ProjectFileName));
        var lAssets = ZenreLio.Example.Program.OpenProject(lProjectDir).Children.OfType<AssetsFolder>().Single().Children.OfType<Asset>();   // the program's open path starts the manager
        var lImported = lAssets.Single(aA => aA.AssetFilename == "wide.png");
        var lPresent = lAssets.Single(aA => aA.AssetFilename == "present.png");
        // Polls up to 200 times 100 ms, about 20 s, until both assets are Ok with stored
        // thumbnails; on timeout the asserts below fail.
        for (int i = 0; i < 200 && !new[] { lImported, lPresent }.All(aA => AssetManager.GetAssetState(aA) == AssetStateEx.Ok && AssetManager.GetAvailableThumbnailIds(Guid.Empty).Contains(aA.Id)); i++)
          Thread.Sleep(100);

        Assert.Equal(new[] { lImported.Id, lPresent.Id }.OrderBy(i => i), AssetManager.GetAvailableThumbnailIds(Guid.Empty).OrderBy(i => i));
        Assert.Equal(File.ReadAllBytes(lSource), File.ReadAllBytes(AssetManager.GetFullFilePath(lImported)));
        // Reconciliation removed the file that matches no asset.
        Assert.False(File.Exists(Path.Combine(lAssetsDir, "stray.txt")));
        // The sizes are those of the written PNGs, not the 1, 1 passed in.
        Assert.Equal(new System.Windows.Size(256, 128), AssetManager.SafeGetImageSize(lImported, 1, 1));
        Assert.Equal(new System.Windows.Size(40, 30), AssetManager.SafeGetImageSize(lPresent, 1, 1));
        // Stopped before the test opens the same database through its own Store.
        AssetManager.Stop();

        var lStore = new Store(lProjectDir);
        ThumbnailInfo lThumb = lStore.Get(lImported.Id);
        lStore.Call("Close");
        using (var lImage = Image.FromStream(new MemoryStream(lThumb.ThumbnailBlob)))
          Assert.Equal(new object[] { 128, 64, ImageFormat.Jpeg.Guid, 128, 64 }, new object[] { lImage.Width, lImage.Height, lImage.RawFormat.Guid, lThumb.ThumbnailWidth, lThumb.ThumbnailHeight });
      }
      finally
      {
        // Runs on failure too; Stop is already called twice above, so calling it when stopped must
        // be harmless.
        AssetManager.Stop();
      }
    }

    [Fact]
    public void ImageConstraintAcceptsImageAssetsOnly()
    {
      var lProject = ZenreLio.Example.Program.NewProject();
      var lConstraint = new ModelDependencyAssetMimeTypeConstraintAttribute(FileCategory.Names.Image);
      // The filter is 'Asset:[' plus the category and ';]'.
      Assert.Equal("Asset:[Image;]", lConstraint.Filter);
      // The uppercase .JPG extension still counts as an image.
      Assert.True(lConstraint.EvaluateCurrentModelCandidate(null, null, null, AddAsset(lProject, "map.JPG", null)));
      Assert.False(lConstraint.EvaluateCurrentModelCandidate(null, null, null, AddAsset(lProject, "notes.txt", null)));
      Assert.True(lConstraint.EvaluateCurrentModelCandidate(null, null, null, lProject.Children.OfType<AssetsFolder>().Single())); // not an asset
    }

    [Fact]
    public void ImageBrushCacheCapIsClampedFromTheCommandLine()
    {
      // The cap is kept in bytes; shifting right by 20 below gives megabytes.
      FieldInfo lCap = typeof(BitmapImageCache).GetField("sMaxCacheSize", BindingFlags.NonPublic | BindingFlags.Static);
      var lCaps = new List<long>();
      foreach (string lValue in new[] { "2", "2000", "64" })
      {
        CommandLineParams.SetParameters(new List<string> { "-img.cachesize", lValue });
        BitmapImageCache.Initialize();
        lCaps.Add((long)lCap.GetValue(null) >> 20);
      }
      CommandLineParams.SetParameters(new string[0]);
      BitmapImageCache.Initialize();
      lCaps.Add((long)lCap.GetValue(null) >> 20);                                // no memory status under Mono: 1 GB
      // 2 is raised to 5, 2000 cut to 1024 and 64 kept, so the command line value is clamped
      // between 5 and 1024 MB.
      Assert.Equal(new long[] { 5, 1024, 64, 1024 }, lCaps);
    }
  }
}
