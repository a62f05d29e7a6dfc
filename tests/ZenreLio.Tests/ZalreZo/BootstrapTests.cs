/*
 * Tests the startup pieces: command-line switch parsing, a file logger that moves each day's
 * output into numbered history files, loading and unloading packages from a manifest by loading
 * group and dependency, refusing a malformed manifest, and a localized text repository read from a
 * definition file and package files. Tests that need input files write them into a fresh temporary
 * folder from NewDir. CommandLineParams, ApplicationManifest.Instance and ProbeHandleA.sCalls are
 * static, so a test resets the ones it reads before acting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Elravo.Localization;
using Xunit;
using ZalreZo;
using ZalreZo.Logger;
using ZalreZo.Localization;
using ZalreZo.Manifests;

namespace ZenreLio.Tests.ZalreZo
{
  /// <summary>
  /// Package entry point whose init and deinit calls append "init" or "deinit" plus the runtime
  /// type name to a shared list, so a test can read back the order in which the loader called each
  /// handle.
  /// </summary>
  public class ProbeHandleA : IPackageHandle
  {
    /// <summary>
    /// Static and shared by both probe types across all tests; nothing clears it automatically, so
    /// the manifest test clears it before loading and again before unloading.
    /// </summary>
    public static List<string> sCalls = new List<string>();
    public void InitializePackage() { sCalls.Add("init " + GetType().Name); }
    public void DeinitializePackage() { sCalls.Add("deinit " + GetType().Name); }
  }

  /// <summary>
  /// Exists only so its calls log a different type name, which lets the manifest test tell the
  /// 'app' package apart from 'core'.
  /// </summary>
  public class ProbeHandleB : ProbeHandleA { }

  public class BootstrapTests
  {
    /// <summary>
    /// Returns a new empty folder with a trailing slash, so callers build file paths by plain
    /// concatenation; the GUID keeps folders from different runs apart.
    /// </summary>
    private static string NewDir()
    {
      string lDir = Path.Combine(Path.GetTempPath(), "zalrezo-" + Guid.NewGuid().ToString("N")) + "/";
      Directory.CreateDirectory(lDir);
      return lDir;
    }

    [Fact]
    public void SwitchesTakeValuesFromEitherPrefixAndIgnoreCase()
    {
      // Mixes '-' and '/' prefixes and upper and lower case; the test expects "/var/log/x/" to be
      // read as the value of fld even though it starts with '/', and "-0.5" as the value of scale
      // rather than as a switch.
      CommandLineParams.SetParameters(new List<string> { "-LogLevel", "3", "/fld", "/var/log/x/", "-con", "-scale", "-0.5" });

      Assert.True(CommandLineParams.ParamtersSet);
      Assert.True(CommandLineParams.HasSwitch("loglevel"));
      Assert.Equal(3, CommandLineParams.GetSwitchValueInt("loglevel", 2));
      Assert.Equal("/var/log/x/", CommandLineParams.GetSwitchValue("fld"));     // a path is a value, not a switch
      Assert.Null(CommandLineParams.GetSwitchValue("con"));                    // followed by a switch: no value
      Assert.Equal(-0.5, CommandLineParams.GetSwitchValueDouble("scale", 1));
      Assert.Equal("dflt", CommandLineParams.GetSwitchValue("missing", "dflt"));
      Assert.False(CommandLineParams.HasSwitch("nocfg"));
    }

    /// <summary>
    /// Reaches the logger's protected mNextChangeTime; PassMidnight sets it one second into the
    /// past, so the next write triggers the daily rollover without waiting for the clock.
    /// </summary>
    private class RollingLogger : FileLogger
    {
      public RollingLogger(string aFile) : base(aFile, true) { }
      public void PassMidnight() { mNextChangeTime = DateTime.Now.AddSeconds(-1); }
    }

    [Fact]
    public void FileLoggerWritesLinesRollsOverAndKeepsTwentyHistoryFiles()
    {
      string lDir = NewDir();
      // Pre-creates app_1 to app_25, more than twenty, so the rollover has to pick number 26 for
      // the moved file and prune older ones.
      for (int i = 1; i <= 25; i++)
        File.WriteAllText(lDir + "app_" + i + ".log", "old");

      var lLogger = new RollingLogger(lDir + "app.log");
      lLogger.Info("Hi {0}", 1);
      // Expected to be filtered out at the logger's default level.
      lLogger.Debug("not at the default level");
      // The test expects the second line of a multi-line message on its own line, indented with
      // spaces.
      lLogger.Warning("two\r\nlines");
      lLogger.PassMidnight();
      lLogger.Error("after midnight");
      lLogger.Close();

      string[] lHistory = Directory.GetFiles(lDir, "app_*.log");
      // Twenty kept files plus the newly moved app_26 gives at most 21.
      Assert.True(lHistory.Length <= 21, lHistory.Length + " history files");
      string lOld = File.ReadAllText(lDir + "app_26.log");                   // the day before, moved to history
      // Each line starts with date and time, then more text, then the level letter in brackets.
      Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d .+ \[I\]: Hi 1\r?\n", lOld);
      Assert.DoesNotContain("not at the default level", lOld);
      Assert.Matches(@"\[W\]: two\r?\n +lines", lOld);
      Assert.Contains("[E]: after midnight", File.ReadAllText(lDir + "app.log"));
    }

    [Fact]
    public void ManifestPackagesLoadByGroupAndDependencyAndUnloadInReverse()
    {
      string lDir = NewDir();
      string lTests = typeof(ProbeHandleA).Assembly.GetName().Name;
      // 'app' (Application group) depends on 'core' (Launcher group) and uses ProbeHandleB;
      // 'extra' is optional and tied to the withextra switch; only 'core' lists an Assemblies
      // entry, naming this test assembly.
      File.WriteAllText(lDir + "Test.AppManifest",
        "<ApplicationManifest TechnicalName='Test'><Packages>" +
        $"<Package Name='app' LoadingGroup='Application' Use='Mandatory'><EntryPoint Assembly='{lTests}' Class='{typeof(ProbeHandleB).FullName}'/>" +
        "<Dependencies><PackageDependency Name='core'/></Dependencies></Package>" +
        $"<Package Name='extra' LoadingGroup='System' Use='Optional' Switch='withextra'><EntryPoint Class='{typeof(ProbeHandleB).FullName}'/></Package>" +
        $"<Package Name='core' LoadingGroup='Launcher' Use='Mandatory'><Assemblies><Assembly Name='{lTests}.dll'/></Assemblies>" +
        $"<EntryPoint Assembly='{lTests}' Class='{typeof(ProbeHandleA).FullName}'/></Package>" +
        "</Packages></ApplicationManifest>");
      // Clears switches left by other tests so 'extra' stays off.
      CommandLineParams.SetParameters(new string[0]);
      ProbeHandleA.sCalls.Clear();

      new ManifestLoader().LoadApplicationManifest(lDir + "Test.AppManifest", new DummyLogger());
      ApplicationManifest lManifest = ApplicationManifest.Instance;
      // Dependencies are resolved once, before any group loads.
      lManifest.ResolvePackageDependencies();
      foreach (PackageLoadingGroup lGroup in new[] { PackageLoadingGroup.Launcher, PackageLoadingGroup.System, PackageLoadingGroup.Application })
        lManifest.LoadPackages(lGroup);
      Assert.Equal(new[] { "init ProbeHandleA", "init ProbeHandleB" }, ProbeHandleA.sCalls);   // 'extra' needs -withextra
      // Only 'core' lists an assembly, so the module list is expected to hold exactly that one.
      Assert.Equal(lTests, lManifest.GetModuleList().Single().Assembly.GetName().Name);

      ProbeHandleA.sCalls.Clear();
      // Groups unload in the reverse of the loading order, and the expected calls show 'app'
      // deinitialized before the 'core' it depends on.
      foreach (PackageLoadingGroup lGroup in new[] { PackageLoadingGroup.Application, PackageLoadingGroup.System, PackageLoadingGroup.Launcher })
        lManifest.UnloadPackages(lGroup, false);
      Assert.Equal(new[] { "deinit ProbeHandleB", "deinit ProbeHandleA" }, ProbeHandleA.sCalls);
    }

    [Fact]
    public void ManifestWithoutTechnicalNameIsRefused()
    {
      string lDir = NewDir();
      File.WriteAllText(lDir + "Bad.AppManifest", "<ApplicationManifest/>");
      // Spelled with global:: because inside namespace ZenreLio.Tests.ZalreZo the bare name
      // ZalreZo would resolve to the test namespace first.
      Assert.Throws<global::ZalreZo.Bootstrapping.InvalidManifestException>(() => new ManifestLoader().LoadApplicationManifest(lDir + "Bad.AppManifest", new DummyLogger()));
    }

    [Fact]
    public void TextRepositoryLocalizesWithFallbackAndPriority()
    {
      string lDir = NewDir();
      // de-DE falls back to en-US; the wildcard package High*.qml has priority 5 and Base.qml
      // priority 0.
      File.WriteAllText(lDir + "Def.qml",
        "<TextRepositoryDefinition><Languages><Language Name='en-US' Full='true'/><Language Name='de-DE' Full='true' FallbackLanguage='en-US'/></Languages>" +
        "<TextPackages><TextPackage Source='High*.qml' Priority='5'/><TextPackage Source='Base.qml' Priority='0'/></TextPackages></TextRepositoryDefinition>");
      File.WriteAllText(lDir + "Base.qml",
        "<TextPackage BaseNamespace='App'><Category Name='C'><TextDefinition Key='Hello'><Text Lang='en-US'>Hello {0}</Text><Text Lang='de-DE'>Hallo {0}</Text></TextDefinition>" +
        "<TextDefinition Key='OnlyEnglish'><Text Lang='en-US'>English</Text></TextDefinition></Category></TextPackage>");
      File.WriteAllText(lDir + "High1.qml",
        "<TextPackage BaseNamespace='App'><Category Name='C'><TextDefinition Key='Hello'><Text Lang='de-DE'>Servus {0}</Text></TextDefinition></Category></TextPackage>");

      var lRepository = new ApplicationTextRepository();
      var lReader = new QmlTextRepositoryReader(lRepository, lDir + "Def.qml");
      lReader.ParseDefinition();
      // Reads only priority-0 packages, so only Base.qml is loaded until the call further down.
      lReader.ReadPackages(0);
      lRepository.SetCulture(new CultureInfo("de-DE"));
      // The key is BaseNamespace plus text key; the category name C is not part of it.
      Assert.Equal("Hallo Bob", lRepository.LocalizeString("App.Hello", "Bob"));
      Assert.Equal("English", lRepository.LocalizeString("App.OnlyEnglish"));  // de-DE falls back to en-US
      // An unknown key comes back unchanged.
      Assert.Equal("App.Missing", lRepository.LocalizeString("App.Missing"));

      // Adds High1.qml, whose de-DE text replaces the one from Base.qml.
      lReader.ReadPackages(5);
      Assert.Equal("Servus Bob", lRepository.LocalizeString("App.Hello", "Bob"));  // the higher priority overrides
      lRepository.SetCulture(new CultureInfo("en-US"));
      // High1.qml has no en-US text, so the English text still comes from Base.qml.
      Assert.Equal("Hello Bob", lRepository.LocalizeString("App.Hello", "Bob"));
    }
  }
}
