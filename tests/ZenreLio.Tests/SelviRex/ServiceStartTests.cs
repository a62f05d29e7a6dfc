/*
 * Launches the service host as a separate process under Mono inside a virtual X display and checks
 * the log it writes. Each test runs from a fresh temporary copy of the executable, its libraries,
 * manifest and Texts folder, with HOME pointed into that copy so the log lands there. Run passes
 * arguments, closes standard input, collects the console output, requires exit code 0 within a
 * minute, and returns the single log file it finds. Dispose deletes the copies and, if the test
 * created it, an empty profile folder. The installer test only inspects installer objects and
 * starts nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Xunit;

namespace ZenreLio.Tests.SelviRex
{
  /// <summary>Starts SelviRex.exe under Mono (xvfb-run) from a copy of its folder, as the README's start command does.</summary>
  public class ServiceStartTests : IDisposable
  {
    private static readonly string sProfile = "/usr/share\\Talmevia\\SelviRex\\/";
    /// <summary>
    /// xUnit builds a new instance for each test, so this records whether the folder existed before
    /// that one test.
    /// </summary>
    private readonly bool mProfileExisted = Directory.Exists(sProfile);
    private readonly List<string> mCopies = new List<string>();

    /// <summary>Removes what the test made: the copies of the program and the profile folder, if it was not there before.</summary>
    public void Dispose()
    {
      foreach (string lDir in mCopies)
        Directory.Delete(lDir, true);
      // Directory.Delete without recursion removes only an empty folder, and only one this test
      // created.
      if (!mProfileExisted && Directory.Exists(sProfile) && !Directory.EnumerateFileSystemEntries(sProfile).Any())
        Directory.Delete(sProfile);
    }

    private string CopyApp()
    {
      // The "N" format gives 32 hex digits without hyphens, so each copy gets its own folder.
      string lDir = Path.Combine(Path.GetTempPath(), "selvirex-" + Guid.NewGuid().ToString("N"));
      // The folder is recorded before copying so Dispose also removes a copy that failed halfway.
      mCopies.Add(lDir);
      string lBin = AppDomain.CurrentDomain.BaseDirectory;
      Directory.CreateDirectory(Path.Combine(lDir, "Texts"));
      foreach (string lFile in new[] { "SelviRex.exe", "ZalreZo.dll", "Elravo.Framework.dll", "SelviRex.AppManifest" })
        File.Copy(Path.Combine(lBin, lFile), Path.Combine(lDir, lFile));
      foreach (string lFile in Directory.GetFiles(Path.Combine(lBin, "Texts")))
        File.Copy(lFile, Path.Combine(lDir, "Texts", Path.GetFileName(lFile)));
      return lDir;
    }

    /// <summary>Runs the program with the arguments, closes its input once aStartedLine is written (else after a while); returns the log it wrote.</summary>
    private static string Run(string aDir, string aArgs, out string aOutput, string aStartedLine = null)
    {
      string lHome = Path.Combine(aDir, "home");
      // The -a option lets xvfb-run pick a free display number, so parallel runs do not collide.
      var lInfo = new ProcessStartInfo("xvfb-run", "-a mono " + Path.Combine(aDir, "SelviRex.exe") + " " + aArgs)
      {
        UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
        WorkingDirectory = aDir
      };
      // With HOME inside the copy, the program's per-user files and its log stay apart from the
      // real profile and from other runs.
      lInfo.EnvironmentVariables["HOME"] = lHome;
      using (var lProcess = Process.Start(lInfo))
      {
        string lEarly = "";
        // Without a start line the process gets 1.5 seconds; otherwise output is read line by line
        // until the line appears or the stream ends.
        if (aStartedLine == null)
          System.Threading.Thread.Sleep(1500);
        while (aStartedLine != null && !lEarly.Contains(aStartedLine) && !lProcess.StandardOutput.EndOfStream)
          lEarly += lProcess.StandardOutput.ReadLine() + "\n";
        // Closing standard input is the stop signal; the first test expects "Stop requested: end
        // of standard input" in the log.
        lProcess.StandardInput.Close();
        aOutput = lEarly + lProcess.StandardOutput.ReadToEnd() + lProcess.StandardError.ReadToEnd();
        // 60000 ms is one minute.
        Assert.True(lProcess.WaitForExit(60000));
        Assert.Equal(0, lProcess.ExitCode);
      }
      // Single throws unless exactly one SelviRex.log exists anywhere below home.
      string lLog = Directory.GetFiles(lHome, "SelviRex.log", SearchOption.AllDirectories).Single();
      return File.ReadAllText(lLog);
    }

    [Fact]
    public void ConsoleStartReadsCfgRunsWorkersAndTearsDown()
    {
      string lDir = CopyApp();
      // A line starting with ";" is a comment, so only "-loglevel 3" takes effect.
      File.WriteAllText(Path.Combine(lDir, "SelviRex.cfg"), "; trace level from the cfg file\r\n-loglevel 3\r\n");
      string lLog = Run(lDir, "-con", out string lOutput, "AwsWorker#1 started");

      Assert.Contains("Loading Manifest from: " + lDir, lLog);
      Assert.Contains("Attaching to console window", lLog);          // a Trace line: -loglevel 3 came from the cfg
      Assert.Matches(@"AwsWorker#1 started[\s\S]*Stop requested: end of standard input[\s\S]*AwsWorker#1 stopping", lLog);
      Assert.Contains("About to 'tear down' the service", lLog);
      // The output is checked as well, so the crash notice may appear in neither the console nor
      // the log.
      Assert.DoesNotContain("Assuming crash", lLog + lOutput);
      Assert.Contains("creating service object", lLog);
      Assert.Contains("Launching Application 'SelviRex'", lOutput);     // console logger in -con mode
    }

    [Fact]
    public void AtFileReplacesCfgAndCommandLine()
    {
      string lDir = CopyApp();
      File.WriteAllText(Path.Combine(lDir, "SelviRex.cfg"), "-loglevel 3\r\n");
      // The /fld value places the log folder under home, so Run still finds the log there.
      File.WriteAllText(Path.Combine(lDir, "other.cfg"), "-loglevel 1\r\n/fld \"" + Path.Combine(lDir, "home", "logs") + "/\"\r\n");
      string lLog = Run(lDir, "@" + Path.Combine(lDir, "other.cfg"), out _);

      Assert.DoesNotContain("[I]:", lLog);                              // level 1: no Info entries
      // Together with the level-1 check above, this shows the settings came from other.cfg and not
      // from SelviRex.cfg.
      Assert.True(File.Exists(Path.Combine(lDir, "home", "logs", "SelviRex.log")));
    }

    [Fact]
    public void ServiceModeRefusesRedirectAndGoesOn()
    {
      string lRedirect = sProfile + "redirect.dat";
      Directory.CreateDirectory(sProfile);
      // Three arbitrary bytes; the run must log that reading them failed and then continue to the
      // normal teardown.
      File.WriteAllBytes(lRedirect, new byte[] { 1, 2, 3 });
      try
      {
        // Without -con the program runs in service mode, and -nocfg keeps any cfg file from being
        // read.
        string lLog = Run(CopyApp(), "-nocfg", out _);
        Assert.Contains("reading redirect.dat", lLog);
        Assert.Contains("Failed to redirect", lLog);
        Assert.DoesNotContain("redirecting profile to", lLog);
        Assert.Contains("About to 'tear down' the service", lLog);
      }
      finally
      {
        File.Delete(lRedirect);
      }
    }

    [Fact]
    public void InstallerDescribesTheService()
    {
      // global:: is needed because inside ZenreLio.Tests.SelviRex the plain name SelviRex resolves
      // to this test namespace.
      var lInstaller = new global::SelviRex.AwsServiceInstaller();
      // Single also checks that the installer holds exactly one service installer and one process
      // installer.
      var lService = lInstaller.Installers.OfType<ServiceInstaller>().Single();
      var lProcess = lInstaller.Installers.OfType<ServiceProcessInstaller>().Single();

      Assert.Equal("SelviRex", lService.ServiceName);
      Assert.Equal("SelviRex", lService.DisplayName);
      Assert.Equal("The service host for the elravo services", lService.Description);
      Assert.Equal(new[] { "LanmanWorkstation" }, lService.ServicesDependedOn);
      Assert.Equal(ServiceAccount.LocalSystem, lProcess.Account);
    }
  }
}
