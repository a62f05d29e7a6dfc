/*
 * Tests the logging stack: NitroLogger sending to local TCP and UDP listeners, the trace listener
 * that collects output, the crash packet zip, exception dump formatting and the DebugUtils checks.
 * The tests change process-wide statics, including Logger.AppLogger, the NitroLogger default mode
 * and remote machine, and the command-line parameters. xUnit creates a new instance for each test
 * and disposes it afterwards, so Dispose restores the logger statics between tests. Every
 * NitroLogger gets a new random name, so GetLogger creates a fresh instance and the listener sees
 * that logger's session from its first frame.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Xunit;
using ZalreZo;
using ZalreZo.Bootstrapping;
using ZalreZo.Data;
using ZalreZo.Exceptions;
using ZalreZo.Logger;
using ZalreZo.Manifests;
using ZalreZo.StaticUtils;
using ZalreZo.TraceSource;

namespace ZenreLio.Tests.ZalreZo
{
  public class LoggingTests : IDisposable
  {
    public void Dispose()                                                         // the statics back to the program's defaults
    {
      Logger.AppLogger = null;
      NitroLogger.DefaultLogMode = NitroLogger.LogMode.lmUseMultiLineTcp;
      NitroLogger.DefaultRemoteMachine = "localhost";
    }

    /// <summary>
    /// Records each entry as the entry type followed by the formatted text, so forwarded entries
    /// can be compared as plain strings.
    /// </summary>
    private class ListLogger : Logger
    {
      public List<string> mEntries = new List<string>();
      protected override void InternalAddEntry(CultureInfo aCulture, LogEntryType aType, string aText, params object[] aArgs)
      { mEntries.Add(aType + " " + string.Format(aCulture, aText, aArgs)); }
    }

    /// <summary>A new NitroLogger to 127.0.0.1 in the mode, forwarding to the app logger aTarget.</summary>
    private static NitroLogger Nitro(NitroLogger.LogMode aMode, ListLogger aTarget, params string[] aArgs)
    {
      // Replaces the command line, which lets a test pass "-nonitro"; the mode and target must be
      // set before GetLogger creates the instance.
      CommandLineParams.SetParameters(aArgs);
      NitroLogger.DefaultRemoteMachine = "127.0.0.1";
      NitroLogger.DefaultLogMode = aMode;
      Logger.AppLogger = aTarget;
      return NitroLogger.GetLogger("T" + Guid.NewGuid().ToString("N").Substring(0, 8));
    }

    [Fact]
    public void NitroLoggerSendsFramedEntriesSplitsLongOnesAndForwards()
    {
      // Started before anything is logged, so the connection the logger opens is accepted later
      // and its frames wait in the socket buffer.
      var lListener = new TcpListener(IPAddress.Loopback, 7999);
      lListener.Start();
      var lTarget = new ListLogger();
      NitroLogger lLogger = Nitro(NitroLogger.LogMode.lmUseMultiLineTcp, lTarget);
      string lName = lLogger.LogName;
      lLogger.Warning("x{0}", 1);
      lLogger.Info(new string('b', 600) + "\n" + new string('a', 1100));
      // A second GetLogger with the same name returns the cached instance.
      Assert.Same(lLogger, NitroLogger.GetLogger(lName));
      using (TcpClient lClient = lListener.AcceptTcpClient())
      {
        lClient.ReceiveTimeout = 5000;
        var lReader = new BinaryReader(lClient.GetStream());
        // Each frame is four 1-bytes, an Int32 byte length and then UTF-16 text.
        Func<string> lFrame = () =>
        {
          Assert.Equal(new byte[] { 1, 1, 1, 1 }, lReader.ReadBytes(4));
          return Encoding.Unicode.GetString(lReader.ReadBytes(lReader.ReadInt32()));
        };
        // The name is registered first, then a session marker at level 3, then the entries;
        // Warning is sent as level 1 and Info as level 0.
        Assert.Equal("1|" + lName, lFrame());
        Assert.Equal($"M|3|{lName}|>---------- New Session -----------<", lFrame());
        Assert.Equal($"M|1|{lName}|x1", lFrame());
        // 600 b's, a newline and 1100 a's make 1701 characters: the first piece ends at the
        // newline (601 characters), and the rest is split into 1024 + 76.
        Assert.Equal($"M|0|{lName}|" + new string('b', 600) + "\n", lFrame());   // cut after the last newline
        Assert.Equal($"M|0|{lName}|" + new string('a', 1024), lFrame());         // no newline: 1024 chars
        Assert.Equal($"M|0|{lName}|" + new string('a', 76), lFrame());
      }
      lListener.Stop();
      // The app logger receives the name, a dash line of the same length and the text, joined by
      // CRLF; the session marker is not forwarded, so there are two entries.
      Assert.Equal($"Warning {lName}\r\n{new string('-', lName.Length)}\r\nx1", lTarget.mEntries[0]);
      Assert.Equal(2, lTarget.mEntries.Count);
    }

    [Fact]
    public void NitroLoggerSpeaksTheOldTcpLinesAndUdp()
    {
      // The line protocol puts the text before the logger name, unlike the framed
      // "M|level|name|text" layout.
      var lListener = new TcpListener(IPAddress.Loopback, 8000);
      lListener.Start();
      NitroLogger lLogger = Nitro(NitroLogger.LogMode.lmUseTcp, new ListLogger());
      lLogger.Error("a|b\r\nc");
      using (TcpClient lClient = lListener.AcceptTcpClient())
      {
        lClient.ReceiveTimeout = 5000;
        var lReader = new StreamReader(lClient.GetStream(), Encoding.GetEncoding(1252));
        string lName = lLogger.LogName;
        Assert.Equal("1|" + lName, lReader.ReadLine());
        Assert.Equal($"2|3|>---------- New Session -----------<|{lName}", lReader.ReadLine());
        // The '|' inside the text is replaced so it cannot split the fields, and Error is sent as
        // level 2.
        Assert.Equal($"2|2|a\u0081b|{lName}", lReader.ReadLine());
        // The text after the CRLF goes out as its own line with level -1.
        Assert.Equal($"2|-1|c|{lName}", lReader.ReadLine());                   // a continuation line
      }
      lListener.Stop();

      // Each UDP datagram carries the same UTF-16 text as a TCP frame, but without the marker and
      // length.
      using (var lUdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 8000)))
      {
        lUdp.Client.ReceiveTimeout = 5000;
        lLogger = Nitro(NitroLogger.LogMode.lmUseUdp, new ListLogger());
        lLogger.Warning("u");
        IPEndPoint lFrom = null;
        Assert.Equal("1|" + lLogger.LogName, Encoding.Unicode.GetString(lUdp.Receive(ref lFrom)));
        Assert.Equal($"M|3|{lLogger.LogName}|>---------- New Session -----------<", Encoding.Unicode.GetString(lUdp.Receive(ref lFrom)));
        Assert.Equal($"M|1|{lLogger.LogName}|u", Encoding.Unicode.GetString(lUdp.Receive(ref lFrom)));
      }
    }

    [Fact]
    public void NitroLoggerWithNoNitroOrNoViewerOnlyForwards()
    {
      var lListener = new TcpListener(IPAddress.Loopback, 7999);
      lListener.Start();
      var lTarget = new ListLogger();
      // "-nonitro" stops all sending, so no connection is pending, yet the entry still reaches the
      // app logger.
      NitroLogger lOff = Nitro(NitroLogger.LogMode.lmUseMultiLineTcp, lTarget, "-nonitro");
      lOff.Info("off");
      Assert.False(lListener.Pending());
      lListener.Stop();
      // With the listener stopped the connection fails: LoggingAvailable turns false and
      // forwarding goes on.
      NitroLogger lNone = Nitro(NitroLogger.LogMode.lmUseMultiLineTcp, lTarget);     // nobody listens now
      lNone.Info("none");
      Assert.False(lNone.LoggingAvailable);
      // The text after the last newline drops the name and dash header of each forwarded entry.
      Assert.Equal(new[] { "off", "none" }, lTarget.mEntries.Select(e => e.Substring(e.LastIndexOf('\n') + 1)));
    }

    [Fact]
    public void UserConsoleTraceListenerCollectsTraceOutput()
    {
      // Write and WriteLine each add one entry to Entries, without a newline.
      var lListener = new UserConsoleTraceListener();
      Trace.Listeners.Add(lListener);
      Trace.WriteLine("line");
      Trace.Write("part");
      Trace.Listeners.Remove(lListener);
      Assert.Equal(new object[] { "line", "part" }, lListener.Entries.Cast<object>());
    }

    private class Launcher : ManifestLauncherBase
    {
      public Launcher() : base(new string[0], "Crash.AppManifest") { }
    }

    [Fact]
    public void CrashPacketZipsExceptionDumpModuleListAndProgramLog()
    {
      string lDir = Path.Combine(Path.GetTempPath(), "zalrezo-" + Guid.NewGuid().ToString("N")) + "/";
      Directory.CreateDirectory(lDir);
      var lLog = new FileLogger(lDir + "app.log");
      lLog.Info("before the crash");
      Logger.AppLogger = lLog;
      // The packet holds the exception chain including the inner exception, a module list and a
      // copy of the program log taken from LogPath.
      new Launcher { LogPath = lDir }.CreateCrashPacket(lDir + "CrashInfo.zip", new InvalidOperationException("boom", new IOException("disk full")));
      using (var lZip = new ZipArchive(File.OpenRead(lDir + "CrashInfo.zip")))
      {
        Func<string, string> lText = n => new StreamReader(lZip.GetEntry(n).Open()).ReadToEnd();
        Assert.Equal(new[] { "ExceptionDump.txt", "ModuleList.txt", "program.log" }, lZip.Entries.Select(e => e.Name));  // no minidump, dxdiag, windows here
        Assert.Matches(@"^Crash Info\r\n[\s\S]*InvalidOperationException: boom[\s\S]*IOException: disk full", lText("ExceptionDump.txt"));
        Assert.Contains(typeof(Launcher).Assembly.FullName + "   -> " + typeof(Launcher).Assembly.Location, lText("ModuleList.txt"));
        // FileLogger marks Info entries with "[I]".
        Assert.Contains("[I]: before the crash", lText("program.log"));
      }
    }

    private class ProbeException : Exception { public ProbeException(string aMessage, Exception aInner) : base(aMessage, aInner) { } }

    private class DerivedProbeException : ProbeException { public DerivedProbeException(string aMessage, Exception aInner) : base(aMessage, aInner) { } }

    [Fact]
    public void ExceptionDumpsFormatTheChainWithTheClosestRegisteredFormatter()
    {
      // Registered for the base class, this formatter is expected to be picked for
      // DerivedProbeException as the closest match.
      ExceptionFormatterRegistry.RegisterFormatter(typeof(ProbeException), (e, d) => new StringTreeNode("probe " + e.Message));
      var lError = new DerivedProbeException("outer", new BaseException(new IOException("disk full"), "{{Save}}Saving {0}", "a.zen"));
      // The header pattern is formatted first; each exception then follows, indented by two
      // spaces, the "{{Save}}" key is dropped from the BaseException pattern, and the IOException
      // falls back to type, message and Source.
      Assert.Equal("Saving a.zen failed\r\n  probe outer\r\n  Saving a.zen\r\n  IOException\r\n    disk full\r\n    Source: \r\n",
        ExceptionFormatterRegistry.BuildSimpleDump(lError, "Saving {0} failed", "a.zen"));
      Assert.Equal("Saving", ExceptionFormatterRegistry.BuildSimpleDump(new IOException("x"), true, "Saving"));   // one exception collapses
      // Only Exception types can take a formatter; registering string throws.
      Assert.Throws<Exception>(() => ExceptionFormatterRegistry.RegisterFormatter(typeof(string), null));

      // The two loader exceptions are counted as "TypeLoadErrors: 2" and each of them is dumped
      // below the ReflectionTypeLoadException.
      var lLoad = new ReflectionTypeLoadException(new[] { typeof(string), null, null },
        new Exception[] { null, new TypeLoadException("no A"), new FileNotFoundException("no B.dll") });
      // The developer dump adds system information, every argument with its type, and the raw
      // message pattern.
      string lDev = ExceptionFormatterRegistry.BuildDevDump(new BaseException(lLoad, "{{Load}}Loading {0}", 3), "Starting {0}", "app");
      Assert.StartsWith("Starting app\r\n\r\n--------------------\r\n", lDev);
      Assert.Contains("\r\n  64-Bit system: True\r\n", lDev);
      Assert.Matches(@"\r\n    Loading 3\r\n[\s\S]*\r\n      Arg0: 3 \(Type: Int32\)\r\n", lDev);
      Assert.Contains("\r\n      MessagePattern: {{Load}}Loading {0}\r\n", lDev);
      Assert.Matches(@"\r\n    ReflectionTypeLoadException\r\n[\s\S]*\r\n      TypeLoadException\r\n[\s\S]*\r\n      FileNotFoundException\r\n[\s\S]*\r\n      TypeLoadErrors: 2\r\n", lDev);

      var lByType = new TypeMatchingDictionary<string> { [typeof(IDisposable)] = "D", [typeof(Stream)] = "S" };
      // MemoryStream matches both keys, and the class Stream wins; StringReader matches only
      // IDisposable.
      Assert.Equal("S", lByType.GetBestMatch(new MemoryStream()));                 // a base class before an interface
      Assert.Equal("D", lByType.GetBestMatch(new StringReader("")));
    }

    [Fact]
    public void DebugChecksLogToTheAppLoggerAndNeverThrow()
    {
      var lLog = new ListLogger();
      Logger.AppLogger = lLog;
      if (ApplicationManifest.Instance != null)
        ApplicationManifest.Instance.Logger = null;                               // a manifest logs to the app logger then
      Assert.True(DebugUtils.Verify(true, "fine"));
      Assert.False(DebugUtils.Verify(false, "Model {0} missing", 7));
      Assert.False(DebugUtils.Verify(false, "Model {1} missing", 7));            // a bad pattern is swallowed
      DebugUtils.Fail("Gave up on {0}", "x");
      Exception lSeen = null;
      Assert.False(DebugUtils.DoGracefully(() => { throw new IOException("disk full"); }, e => lSeen = e));
      Assert.Equal(5, DebugUtils.DoGracefully(() => 5));
      Assert.Equal(0, DebugUtils.DoGracefully<int>(() => { throw new InvalidOperationException("no"); }, e => { throw e; }));
      Assert.IsType<IOException>(lSeen);
      // Fail is the second entry, so the malformed Verify adds none; the last two entries come
      // from the InvalidOperationException case.
      Assert.Equal(5, lLog.mEntries.Count);                                       // the throwing catch action is logged too
      Assert.Matches(@"^Attention -+\r\nVerify failed: Model 7 missing\r\nStack Trace:\r\n.*" + nameof(DebugChecksLogToTheAppLoggerAndNeverThrow), lLog.mEntries[0]);
      Assert.Matches(@"^Attention -+\r\nFailed: Gave up on x\r\n", lLog.mEntries[1]);
      Assert.Matches(@"Exception occurred:\r\n[\s\S]*IOException: disk full", lLog.mEntries[2]);
      Assert.Matches(@"Exception occurred:\r\n[\s\S]*InvalidOperationException: no", lLog.mEntries[4]);
    }
  }
}
