/*
 * xUnit tests for the ZalreZo helpers: FileUtils path, name, file, directory, history and retry
 * functions, ReflectUtils type lookup and object creation, registry reading, file-extension
 * registration, credential keys and IniSettings. The small fixture types at the top are the
 * targets the reflection tests search for and build. File tests each work in a fresh temporary
 * folder from NewDir and append names to it directly. Registry tests use GUID-named keys and
 * remove them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Xunit;
using ZalreZo.Credentials;
using ZalreZo.Settings;
using ZalreZo.StaticUtils;
using ZalreZo.Win32;

namespace ZenreLio.Tests.ZalreZo
{
  public interface IReflectProbe { }
  [AttributeUsage(AttributeTargets.Class)] public class ReflectMarkAttribute : Attribute { }
  public abstract class ReflectBase { }
  [ReflectMark] public class ReflectChild : ReflectBase, IReflectProbe { }
  /// <summary>
  /// Carries no ReflectMark of its own. The attribute test expects it to be absent, so the lookup
  /// must not count the mark inherited from ReflectChild.
  /// </summary>
  public class ReflectGrandChild : ReflectChild { }
  [ReflectMark] public class ReflectItem
  {
    /// <summary>
    /// Reachable only through reflection; the test that creates ReflectItem by name checks that
    /// Name comes back as "default" from here.
    /// </summary>
    private ReflectItem() { Name = "default"; }
    public ReflectItem(string aName, int aCount) { Name = aName; Count = aCount; }
    public string Name { get; set; }
    /// <summary>
    /// The private setter is written through ReflectUtils.SetPropertyValue, which shows that
    /// non-public setters are reached.
    /// </summary>
    public int Count { get; private set; }
    /// <summary>
    /// Get-only, so the getter delegate returns Count * 2 (6 for a Count of 3), and
    /// GetSetterDelegate yields null for it.
    /// </summary>
    public int Twice { get { return Count * 2; } }
  }

  public class FileAndSystemTests
  {
    private static string NewDir()
    {
      // The "N" format gives 32 hex digits with no hyphens, so each call gets its own folder. The
      // trailing '/' lets callers concatenate file names directly.
      string lDir = Path.Combine(Path.GetTempPath(), "zalrezo-" + Guid.NewGuid().ToString("N")) + "/";
      Directory.CreateDirectory(lDir);
      return lDir;
    }

    [Fact]
    public void PathAndNameHelpersSplitEitherSeparatorAndCleanNames()
    {
      // Mixed '\' and '/' separators both split; the name is taken after the last one.
      Assert.Equal("name.ext", FileUtils.GetFilename(@"c:\d1/d2\name.ext"));
      Assert.Equal("name", FileUtils.GetBasename(@"c:\d1\d2\name.ext"));
      Assert.Equal("ext", FileUtils.GetExtension(@"c:\d1\d2\name.ext"));
      // The dot in the folder "d.1" does not count, so a name without its own dot has an empty
      // extension.
      Assert.Equal("", FileUtils.GetExtension(@"c:\d.1\name"));
      // The separators come back as given, including the trailing one.
      Assert.Equal(@"c:\d1/d2\", FileUtils.GetPath(@"c:\d1/d2\name.ext"));
      Assert.Equal(@"c:\d1\", FileUtils.GetParentPath(@"c:\d1\d2\name.ext"));
      Assert.Equal("d2", FileUtils.GetFolderName(@"c:\d1\d2\"));

      // Per these results, the space becomes '_' and '?' is dropped. With "-" passed as third
      // argument, ':' becomes '-' and the space is kept.
      Assert.Equal("My_File.txt", FileUtils.ToFilename("My File?.txt"));
      Assert.Equal("a-b c", FileUtils.ToFilename("a:b c", null, "-", null));
      Assert.True(FileUtils.IsValidFilename("con1.txt"));
      // Reserved device names are refused regardless of case ("Con.txt", "lpt1"), while "con1.txt"
      // is accepted; a separator or an empty name also fails.
      Assert.False(FileUtils.IsValidFilename("Con.txt") || FileUtils.IsValidFilename("lpt1") || FileUtils.IsValidFilename("a/b") || FileUtils.IsValidFilename(""));

      string lDir = NewDir();
      File.WriteAllText(lDir + "a.txt", "");
      File.WriteAllText(lDir + "a_1.txt", "");
      Directory.CreateDirectory(lDir + "my_doc");
      // a.txt and a_1.txt already exist, so the first free suffix is _2.
      Assert.Equal(lDir + "a_2.txt", FileUtils.GetAvailableFilename(lDir + "a.txt"));
      // "My Doc" becomes my_doc, which exists as a folder, so ".1" is appended.
      Assert.Equal("my_doc.1", FileUtils.ToTechnicalName("My Doc", lDir));   // unique in the folder

      // Resolving "x/.." returns to lDir itself.
      Assert.Equal(lDir, (lDir + "x/../").CleanPath());
      // The relative name is joined to the base after its "z/.." is resolved; an absolute name is
      // returned unchanged.
      Assert.Equal(lDir + "x/y.txt", FileUtils.MakeFullFilename("x/y.txt", lDir + "z/.."));
      Assert.Equal(@"C:\abs.txt", FileUtils.MakeFullFilename(@"C:\abs.txt", lDir));
      Assert.Equal(lDir + "x/", FileUtils.MakeFullPath("x", lDir));
      // A UNC path counts as absolute only with both server and share.
      Assert.True(FileUtils.IsAbsolutePath(@"\\srv\share\x"));
      Assert.False(FileUtils.IsAbsolutePath(@"\\srv") || FileUtils.IsAbsolutePath("rel/x"));
      // IsSubfolderOf takes the parent first; swapping the arguments gives false.
      Assert.True(FileUtils.IsSubfolderOf(lDir, lDir + "sub") && FileUtils.IsIncludedIn(lDir, lDir + "a.txt"));
      Assert.False(FileUtils.IsSubfolderOf(lDir + "sub", lDir));

      // drive letters and WMI (Win32_LogicalDisk) are Windows-only: here only the UNC shortcuts run
      Assert.Equal(@"\\srv\share\x", FileUtils.ResolveToUNC(@"\\srv\share\x"));
      Assert.True(FileUtils.IsNetworkDrive(@"\\srv\share"));
      Assert.Throws<ArgumentException>(() => FileUtils.GetDriveLetter(@"\\srv\share"));
    }

    [Fact]
    public void TextAndBufferFilesRoundTripAndReportFailures()
    {
      string lDir = NewDir();
      // Asserting the exact UTF-8 bytes shows that no byte-order mark is written.
      FileUtils.SaveTextFile("Grüße\n", lDir + "t.txt");
      Assert.Equal(Encoding.UTF8.GetBytes("Grüße\n"), File.ReadAllBytes(lDir + "t.txt"));
      Assert.Equal("Grüße\n", FileUtils.LoadTextFile(lDir + "t.txt"));
      // A missing file reads as null, while saving into a missing folder throws.
      Assert.Null(FileUtils.LoadTextFile(lDir + "missing.txt"));
      Assert.Throws<DirectoryNotFoundException>(() => FileUtils.SaveTextFile("x", lDir + "no/such/t.txt"));

      byte[] lData = Enumerable.Range(0, 10).Select(i => (byte)i).ToArray();
      Assert.True(FileUtils.WriteBufferToFile(lData, lDir + "b.bin"));
      Assert.Equal(lData, FileUtils.ReadFileIntoBuffer(lDir + "b.bin"));
      // Writing to a folder path reports false instead of throwing.
      Assert.False(FileUtils.WriteBufferToFile(lData, lDir));
      Assert.Null(FileUtils.ReadFileIntoBuffer(lDir + "missing.bin"));

      var lProgress = new List<long>();
      // With 4-byte chunks over 10 bytes, the callback gets the running totals 4, 8 and 10.
      FileUtils.CopyWithProgress(lDir + "b.bin", lDir + "c.bin", 4, (n, u) => lProgress.Add(n), null);
      Assert.Equal(new long[] { 4, 8, 10 }, lProgress);
      Assert.Equal(lData, File.ReadAllBytes(lDir + "c.bin"));
      // A missing source throws and leaves no destination file behind.
      Assert.Throws<FileNotFoundException>(() => FileUtils.CopyWithProgress(lDir + "missing.bin", lDir + "d.bin", 4, null, null));
      Assert.False(File.Exists(lDir + "d.bin"));

      FileUtils.CreateFile(lDir + "z.bin", 5000, FileUtils.FM_ZERO, null, null);
      // Even the 100 bytes appended with FM_NONE read back as zeros: 5100 zero bytes in all.
      FileUtils.ProlongFile(lDir + "z.bin", 100, FileUtils.FM_NONE, null, null);
      byte[] lZero = File.ReadAllBytes(lDir + "z.bin");
      Assert.Equal(5100, lZero.Length);
      Assert.All(lZero, b => Assert.Equal(0, b));
      FileUtils.ProlongFile(lDir + "z.bin", 8200000, FileUtils.FM_ZERO, (n, u) => true, null);   // aborted after 8 MB: only the appended part goes
      Assert.Equal(5100, new FileInfo(lDir + "z.bin").Length);

      File.SetAttributes(lDir + "c.bin", FileAttributes.ReadOnly);
      // The read-only attribute does not stop the delete.
      FileUtils.HardDeleteFile(lDir + "c.bin");
      Assert.False(File.Exists(lDir + "c.bin"));

      Assert.False(FileUtils.IsValidWritableFullFileName(lDir + "no/such/dir.txt"));
      Assert.Equal(lDir + "alt/out/", FileUtils.CheckOutputPath(lDir + "b.bin/", lDir + "alt", "out"));   // a file is no writable path
      Assert.True(Directory.Exists(lDir + "alt/out"));
    }

    [Fact]
    public void DirectoryTreesAreMeasuredUnwrappedCopiedAndDeleted()
    {
      string lDir = NewDir();
      Directory.CreateDirectory(lDir + "sub/deep");
      File.WriteAllText(lDir + "a.txt", "aaa");
      File.WriteAllText(lDir + "sub/b.txt", "bbbb");
      File.WriteAllText(lDir + "sub/deep/c.txt", "ccccc");

      // 3 + 4 + 5 bytes over three files gives a length of 12.
      long lLength = 0, lSum = 0;
      int lCount = 0;
      FileUtils.GetFileInfoRecursive(lDir, ref lLength, ref lCount, ref lSum);
      Assert.Equal(12, lLength);
      Assert.Equal(3, lCount);
      File.AppendAllText(lDir + "sub/deep/c.txt", "c");
      // Fresh zeroed totals let the second run be compared on its own. After the one-byte append
      // only the sum is checked, and lCount is reused without reset.
      long lLength2 = 0, lSum2 = 0;
      FileUtils.GetFileInfoRecursive(lDir, ref lLength2, ref lCount, ref lSum2);
      Assert.NotEqual(lSum, lSum2);

      // Expanding "sub/" yields the folder entry and b.txt but nothing from sub/deep.
      Assert.Equal(new[] { lDir + "a.txt", lDir + "sub/", lDir + "sub/b.txt" }, FileUtils.UnwrapDirectories(new[] { lDir + "a.txt", lDir + "sub/" }, true).OrderBy(s => s));

      // CopyRecursive and RecurseDirectories join sub folders with '\' (Windows): here only a flat folder
      long lCopied = 0;
      var lReported = new List<string>();
      Directory.CreateDirectory(lDir + "copy");
      FileUtils.CopyRecursive(lDir + "sub/deep", lDir + "copy", (f, n) => lReported.Add(FileUtils.GetFilename(f) + n), ref lCopied, false);
      // The callback gets the file path and a count: c.txt holds 6 bytes after the earlier append.
      Assert.Equal(new[] { "c.txt6" }, lReported);
      Assert.Equal("cccccc", File.ReadAllText(lDir + "copy/c.txt"));
      // Only a.txt counts here, giving its 3 bytes; sub/b.txt is not included.
      Assert.Equal(3, FileUtils.GetFileLengths(lDir + "*.txt", false));

      // b.txt is made read-only so the tree deletion below must still remove it. Afterwards lDir
      // itself remains, only emptied.
      File.SetAttributes(lDir + "sub/b.txt", FileAttributes.ReadOnly);
      FileUtils.EmptyDir(new DirectoryInfo(lDir + "copy"));
      Assert.Empty(Directory.GetFileSystemEntries(lDir + "copy"));
      Assert.True(FileUtils.DeleteDirectoryTree(lDir, false));
      Assert.Empty(Directory.GetFileSystemEntries(lDir));
      // A missing folder reports false.
      Assert.False(FileUtils.DeleteDirectoryTree(lDir + "missing", true));
      File.WriteAllText(lDir + "x.txt", "");
      // A file in the path makes creation report false instead of throwing.
      Assert.False(FileUtils.SafeCreateDirectory(lDir + "x.txt/sub"));
    }

    [Fact]
    public void HistoryFilesNumberOnAndDropTheOldest()
    {
      string lDir = NewDir();
      for (int i = 1; i <= 3; i++)
      {
        File.WriteAllText(lDir + "app.log", "run " + i);
        FileUtils.MakeHistoryFile(lDir + "app.log", lDir + "hist/", 2);   // creates the folder on first use
        Assert.False(File.Exists(lDir + "app.log"));
        File.WriteAllText(lDir + "hist/app_x.log", "");                    // no number: not counted, kept
      }
      // After three runs with a limit of 2, app_1.log is gone. The newest run holds the highest
      // number, as the next assert confirms.
      Assert.Equal(new[] { "app_2.log", "app_3.log", "app_x.log" }, Directory.GetFiles(lDir + "hist").Select(Path.GetFileName).OrderBy(s => s));
      Assert.Equal("run 3", File.ReadAllText(lDir + "hist/app_3.log"));
    }

    [Fact]
    public void IoRetryRepeatsOnlyIoErrors()
    {
      int lCalls = 0;
      // The first two calls throw IOException and the third succeeds, so three calls are counted.
      FileUtils.DoWithIoRetry(() => { if (++lCalls < 3) throw new IOException("busy"); });
      Assert.Equal(3, lCalls);
      lCalls = 0;
      // A non-IO exception passes straight out after one call.
      Assert.Throws<InvalidOperationException>(() => FileUtils.DoWithIoRetry(() => { lCalls++; throw new InvalidOperationException(); }));
      Assert.Equal(1, lCalls);

      string lDir = NewDir();
      File.WriteAllText(lDir + "file", "");
      // The path runs through a file, so every attempt fails and the IOException reaches the
      // caller.
      Assert.Throws<IOException>(() => FileUtils.CreateDirectoryWithRetries(lDir + "file/sub", 2, 1));
    }

    [Fact]
    public void ReflectUtilsFindsTypesByNameAndDerivedOrMarkedTypes()
    {
      // A short name without a namespace still resolves, here to System.Int32.
      Assert.Equal(typeof(int), ReflectUtils.FindType("Int32"));
      Assert.Equal(typeof(Uri), ReflectUtils.FindType("System.Uri"));
      // Results keep the order of the input names.
      Assert.Equal(new[] { typeof(double), typeof(ReflectItem) }, ReflectUtils.TypesFromStrings(new[] { "Double", typeof(ReflectItem).FullName }));
      Assert.Null(ReflectUtils.FindType("No.Such.Type"));
      Assert.Null(ReflectUtils.FindType("No.Such.Type", new List<System.Reflection.Assembly> { typeof(ReflectUtils).Assembly }));

      // The abstract base is left out; the indirect descendant is included.
      Assert.Equal(new[] { typeof(ReflectChild), typeof(ReflectGrandChild) }, ReflectUtils.FindTypesDerivedFromClass(typeof(ReflectBase)).OrderBy(t => t.Name));
      // The generic form with an interface returns the implementers, including the one that
      // implements it only through inheritance.
      Assert.Equal(new[] { typeof(ReflectChild), typeof(ReflectGrandChild) }, ReflectUtils.FindTypesDerivedFromClass<IReflectProbe>().OrderBy(t => t.Name));
      Assert.Equal(new[] { typeof(ReflectChild), typeof(ReflectItem) }, ReflectUtils.FindTypesWithAttribute(typeof(ReflectMarkAttribute)).OrderBy(t => t.Name));
    }

    [Fact]
    public void ReflectUtilsCreatesObjectsAndGetsAndSetsProperties()
    {
      Assert.Empty((List<int>)ReflectUtils.FastCreateObject(typeof(List<int>)));
      // Created by full-name string rather than by Type.
      Assert.Equal("default", ((ReflectItem)ReflectUtils.FastCreateObject(typeof(ReflectItem).FullName)).Name);   // private constructor
      // An abstract type yields null, while an unknown name string throws MissingMethodException.
      Assert.Null(ReflectUtils.FastCreateObject(typeof(ReflectBase)));
      Assert.Null(ReflectUtils.FastCreateObject(typeof(Uri)));                                                    // no default constructor
      Assert.Throws<MissingMethodException>(() => ReflectUtils.FastCreateObject("No.Such.Type"));

      // The constructor is chosen by the type array; with no (int) constructor the next call
      // returns null.
      var lItem = (ReflectItem)ReflectUtils.FastCreateObject(typeof(ReflectItem), new[] { typeof(string), typeof(int) }, "a", 3);
      Assert.Equal("a", lItem.Name);
      Assert.Equal(3, lItem.Count);
      Assert.Null(ReflectUtils.FastCreateObject(typeof(ReflectItem), new[] { typeof(int) }, 3));

      Assert.Equal(6, ReflectUtils.GetGetterDelegate(typeof(ReflectItem).GetProperty("Twice"))(lItem));
      ReflectUtils.SetPropertyValue(lItem, typeof(ReflectItem).GetProperty("Count"), 5);                       // private setter, value type
      ReflectUtils.GetSetterDelegate(typeof(ReflectItem).GetProperty("Name"))(lItem, "b");
      Assert.Equal("b", ReflectUtils.GetPropertyValue(lItem, typeof(ReflectItem).GetProperty("Name")));
      Assert.Equal(5, lItem.Count);
      Assert.Null(ReflectUtils.GetSetterDelegate(typeof(ReflectItem).GetProperty("Twice")));
    }

    [Fact]
    public void RegistryValuesAreReadWithConversionsAndDefaults()
    {
      string lKey = @"Software\ZenreLioTests-" + Guid.NewGuid().ToString("N");
      try
      {
        using (RegistryKey lWrite = Registry.CurrentUser.CreateSubKey(lKey))
        {
          // "%HOME%" is expanded by default; passing false returns the raw text.
          lWrite.SetValue("Path", "%HOME%/x");
          lWrite.SetValue("Flag", "True");
          lWrite.SetValue("Count", 42, RegistryValueKind.DWord);
          lWrite.SetValue("On", 1, RegistryValueKind.DWord);
          lWrite.SetValue("Bad", "abc");
          lWrite.SetValue("Blob", new byte[] { 1, 2 });
        }
        RegistryKey lRoot = Registry.CurrentUser;
        Assert.Equal(Environment.GetEnvironmentVariable("HOME") + "/x", RegistryUtils.GetRegistryValue(lRoot, lKey, "Path", "d"));
        Assert.Equal("%HOME%/x", RegistryUtils.GetRegistryValue(lRoot, lKey, "Path", "d", false));
        Assert.Equal("d", RegistryUtils.GetRegistryValue(lRoot, lKey, "Missing", "d"));
        // A bool is read both from the string "True" and from DWord 1.
        Assert.True(RegistryUtils.GetRegistryValue(lRoot, lKey, "Flag", false) && RegistryUtils.GetRegistryValue(lRoot, lKey, "On", false));
        // A value that does not convert returns the given default: true here, -1 for the int
        // below.
        Assert.True(RegistryUtils.GetRegistryValue(lRoot, lKey, "Bad", true));
        Assert.False(RegistryUtils.GetRegistryValue(lRoot, lKey, "Missing", false));
        Assert.Equal(42, RegistryUtils.GetRegistryValue(lRoot, lKey, "Count", -1));
        Assert.Equal(-1, RegistryUtils.GetRegistryValue(lRoot, lKey, "Bad", -1));
        // The overload without a default returns the byte array for Blob, and null for the string
        // value Bad.
        Assert.Equal(new byte[] { 1, 2 }, RegistryUtils.GetRegistryValue(lRoot, lKey, "Blob"));
        Assert.Null(RegistryUtils.GetRegistryValue(lRoot, lKey, "Bad"));
      }
      finally
      {
        // The false argument keeps the cleanup from throwing when the key is already gone.
        Registry.CurrentUser.DeleteSubKeyTree(lKey, false);
      }
    }

    [Fact]
    public void FileExtensionRegistrationWritesClassVerbsAndCommands()
    {
      // Six hex characters from a new GUID make the extension unique per run.
      string lExt = "zt" + Guid.NewGuid().ToString("N").Substring(0, 6);
      string lClasses = @"Software\Classes\";
      try
      {
        Assert.False(Win32Utils.IsFileExtensionRegistered(lExt));
        var lVerbs = new[]
        {
          new RegistryVerb { keyName = "open", displayName = "Open", command = "\"/opt/z app/zen\" \"%1\" -x" },
          new RegistryVerb { keyName = "print", displayName = "Print", command = "zen -p" }
        };
        // Registered in upper case, and the class key name is that upper-case extension plus
        // "File".
        Win32Utils.RegisterFileExtension(lExt.ToUpper(), "Zen test", "/opt/zen.ico", lVerbs);
        Win32Utils.RegisterFileExtension(lExt, "Other", null, new RegistryVerb[0]);   // keeps class and description
        string lClass = lExt.ToUpper() + "File";

        Assert.True(Win32Utils.IsFileExtensionRegistered(lExt));
        Assert.Equal(lClass, Registry.CurrentUser.OpenSubKey(lClasses + "." + lExt).GetValue(""));
        Assert.Equal("Zen test", Registry.CurrentUser.OpenSubKey(lClasses + lClass).GetValue(""));
        Assert.Equal("/opt/zen.ico", Registry.CurrentUser.OpenSubKey(lClasses + lClass + @"\DefaultIcon").GetValue(""));

        string lExe = null, lArgs = null;
        // The quoted program path is split off without quotes. %1 becomes the quoted file name,
        // "-x" is kept, and the extra argument is appended quoted.
        Assert.Equal(lVerbs[0].command, Win32Utils.GetRegisteredCommand(lExt, "open", ref lExe, ref lArgs, "/tmp/a b", "more"));
        Assert.Equal("/opt/z app/zen", lExe);
        Assert.Equal("\"/tmp/a b\" -x \"more\"", lArgs);
        Win32Utils.GetRegisteredCommand(lExt, "print", ref lExe, ref lArgs, "f");
        Assert.Equal("zen", lExe);
        // With no %1 in the command, the quoted file name is appended after "-p".
        Assert.Equal("-p \"f\"", lArgs);
        // An unregistered verb yields null.
        Assert.Null(Win32Utils.GetRegisteredCommand(lExt, "edit", ref lExe, ref lArgs));

        Win32Utils.UnregisterFileExtension(lExt);
        Assert.False(Win32Utils.IsFileExtensionRegistered(lExt));
        // Unregistering also removes the class key.
        Assert.Null(Registry.CurrentUser.OpenSubKey(lClasses + lClass));
      }
      finally
      {
        // Runs even after a failed assert, so no test keys are left in the user's registry.
        Registry.CurrentUser.DeleteSubKeyTree(lClasses + "." + lExt, false);
        Registry.CurrentUser.DeleteSubKeyTree(lClasses + lExt.ToUpper() + "File", false);
      }
    }

    [Fact]
    public void CredentialKeysAreBuiltAndOverlongSecretsRefused()
    {
      // CredRead/CredWrite/CredDelete are advapi32 (Windows Credential Manager): here only what comes before them runs
      Assert.Equal(@"Talmevia\Sync\bob\https://srv", ElravoCredential.CreateTargetKey("Sync", "Bob", "https://srv"));
      // With null and empty parts, the second segment becomes "Elravo" and the trailing segments
      // stay empty.
      Assert.Equal(@"Talmevia\Elravo\\", ElravoCredential.CreateTargetKey(null, "", null));
      ElravoCredential lCredential = ElravoCredential.CreateCredential("Sync", "Bob", "https://srv");
      Assert.Equal(@"Talmevia\Sync\bob\https://srv", lCredential.TargetKey);
      Assert.Equal("Bob", lCredential.UserName);

      // A 257-character password is refused with ArgumentOutOfRangeException.
      lCredential.Password = new string('p', 257);
      Assert.Throws<ArgumentOutOfRangeException>(() => CredentialHelper.WriteCredential(lCredential));
    }

    [Fact]
    public void IniSettingsFallBackToDefaultsAndCacheWrittenValues()
    {
      // Get/WritePrivateProfileString are kernel32: here every call fails and GetValue/SetValue swallow it
      var lIni = new IniSettings(NewDir() + "a.ini");
      // A value that cannot be read gives "" as a string and -1 as an Int32.
      Assert.Equal("", lIni.GetValue("Net", "Port"));
      Assert.Equal(-1, lIni.GetValueInt32("Net", "Port"));
      lIni.SetValue("Net", "Port", 8080);
      Assert.Equal(8080, lIni.GetValueInt32("Net", "Port"));   // written in this process: from the cache
    }
  }
}
