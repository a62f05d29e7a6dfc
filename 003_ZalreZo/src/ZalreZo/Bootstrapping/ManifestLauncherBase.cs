/*
 * Starts a desktop application described by a manifest file and reports its crashes. Run calls
 * Setup, Execute and TearDown in that order. Setup merges switches from a .cfg file with the
 * command line, builds the boot logger, and hooks AppDomain and dispatcher events. It then fills
 * the shared ApplicationManifest.Instance from the manifest and loads the package groups; Execute
 * starts the manifest's entry point, and TearDown unloads the groups in reverse order. Unhandled
 * domain exceptions go to PresentException, which zips diagnostics, tells the user where the file
 * is and kills the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using System.Linq;
using ZalreZo.Manifests;
using ZalreZo.StaticUtils;

#pragma warning disable 1591

namespace ZalreZo.Bootstrapping
{
    /// <summary>
    /// Subclasses hook in through OnCreateSplash, OnCheckDependencies and OnPackagesLoaded, and can
    /// override the crash and exit handlers. The constructor is protected, so the class is only
    /// used through a derived type.
    /// </summary>
    public class ManifestLauncherBase
    {
        #region Imports

        /// <summary>
        /// Signature of the native export that receives the managed log callback as a raw function
        /// pointer, called with the Cdecl convention.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected delegate void SetNativeLoggerCallback(IntPtr aCallback);

        /// <summary>
        /// Signature native code uses to call back into LoggerCallback: an integer level code plus
        /// a wide (UTF-16) string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        protected delegate void NativeLoggerCallback(int aLogLevel, [MarshalAs(UnmanagedType.LPWStr)] string aMessage);

        /// <summary>
        /// Each diagnostic section runs in its own try/catch, so a failing section only drops its
        /// zip entry. The closing SaveToFile call is unguarded, so an error while writing the zip
        /// reaches the caller; in PresentException that leads to the "without info" message.
        /// </summary>
        public void CreateCrashPacket(string aCrashPacketFilename, Exception aException)
        {
            var manifest = ApplicationManifest.Instance;

            // Uses the TEMP variable, or the log path when it is unset; the result is joined to
            // file names below by plain string concatenation.
            string tempPath = FileUtils.CleanPath(Environment.GetEnvironmentVariable("TEMP") ?? mLogPath);

            // Forces a full blocking collection of all generations before the process memory is
            // dumped.
            GC.Collect(2, GCCollectionMode.Forced);

            // create a ZIP package in which we store all information
            var zip = new Zip.SimpleZipper();

            // The exception text is encoded with Windows code page 1252, while the module list
            // below is encoded as UTF-8.
            var enc = Encoding.GetEncoding(1252);

            // exception
            string exceptionDump = Data.ExceptionFormatterRegistry.BuildDevDump(aException, "Crash Info");
            zip.AddDataBlob(enc.GetBytes(exceptionDump), "ExceptionDump.txt");

            // minidump
            string miniDumpFile = $"CrashDump-{Process.GetCurrentProcess().Id}.dmp";

            // The minidump is written to a temp file named after the process id and then read back
            // into the zip; any failure here only drops Minidump.dmp.
            try
            {
                Win32.DebugHelp.MiniDumpToFile(tempPath + miniDumpFile);

                var miniDump = FileUtils.ReadFileIntoBuffer(tempPath + miniDumpFile);

                zip.AddDataBlob(miniDump, "Minidump.dmp");
            }
            catch (Exception)
            {
            }

            // modules and assemblies
            StringBuilder sb = new StringBuilder();

            try
            {
                // assemblies
                var process = Process.GetCurrentProcess();

                sb.AppendLine("Loaded modules");
                sb.AppendLine("==============");

                // Each module has its own try, so a module whose version info cannot be read is
                // skipped instead of ending the whole list.
                foreach (ProcessModule module in process.Modules)
                {
                    try
                    {
                        sb.AppendFormat("{0} ({1})\r\n", module.FileName, FileUtils.GetVersionString(module.FileVersionInfo, false, 4));
                    }
                    catch
                    {
                    }
                }

                sb.AppendLine();
                sb.AppendLine("Loaded Assemblies");
                sb.AppendLine("=================");

                // assemblies
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Dynamic assemblies have no file on disk and are marked "(dynamic)". Each
                    // assembly is followed by its referenced assemblies, indented three spaces,
                    // and then a blank line.
                    sb.AppendFormat("{0}   -> {1}\r\n", assembly.FullName, assembly.IsDynamic ? "(dynamic)" : assembly.Location);

                    var referencedAssemblies = assembly.GetReferencedAssemblies();

                    if (referencedAssemblies.Length > 0)
                    {
                        foreach (var referencedAssembly in referencedAssemblies)
                        {
                            sb.AppendLine("   " + referencedAssembly.FullName);
                        }
                    }

                    sb.AppendLine();
                }

                var assemblyInfo = Encoding.UTF8.GetBytes(sb.ToString());

                zip.AddDataBlob(assemblyInfo, "ModuleList.txt");
            }
            catch
            {
            }

            // screenshots
            try
            {
                // Screenshots need a loaded manifest with a window enumerator, so a crash before
                // LoadManifest produces none.
                if (manifest != null && manifest.WindowEnumerator != null)
                {
                    var list = manifest.WindowEnumerator.GetWindowHandles();

                    int nCounter = 0;

                    foreach (var item in list)
                    {
                        var bmp = DrawingUtils.GetWindowScreenshot(item);

                        // Windows 5 pixels or smaller on either side are skipped without advancing
                        // the counter, so entry names stay contiguous: ScreenShot_0, ScreenShot_1
                        // and so on.
                        if (bmp.Width > 5 && bmp.Height > 5)
                        {
                            zip.AddDataBlob(DrawingUtils.ImageToByteArray(bmp, ImageFormat.Jpeg), $"ScreenShot_{nCounter}.jpg");

                            ++nCounter;
                        }
                    }
                }
            }
            catch
            {
            }

            // client log data
            try
            {
                var log = Logger.Logger.AppLogger;

                // Only a FileLogger has a file to attach. It is closed before its file is read,
                // and from here on the app logger no longer writes to that file.
                if (null != log && log is Logger.FileLogger)
                {
                    // closing log
                    var floger = log as Logger.FileLogger;

                    floger.Close();

                    var logContents = FileUtils.ReadFileIntoBuffer(floger.Filename);

                    zip.AddDataBlob(logContents, "program.log");
                }
            }
            catch
            {
            }

            // create dxdiag
            try
            {
                // The process id in the name keeps the reports of separate crashing processes
                // apart.
                string tempDxDiag = $"{tempPath}DxDiag-{Process.GetCurrentProcess().Id}.Log";

                string exe = string.Format("{0}\\System32\\DxDiag.exe", Environment.GetEnvironmentVariable("windir"));

                if (File.Exists(exe))
                {
                    // DxDiag's /t option writes a text report to the given file, and /whql:off
                    // turns off its driver signature checks so the report is produced faster.
                    var psi = new ProcessStartInfo
                    {
                        UseShellExecute = false,
                        LoadUserProfile = false,
                        FileName = exe,
                        Arguments = $"/whql:off /t \"{tempDxDiag}\""
                    };

                    Process p = Process.Start(psi);

                    // Waits at most 10000 ms for DxDiag to exit. If it runs longer, no report is
                    // added.
                    if (p.WaitForExit(10000))
                    {
                        // wait for written file
                        for (int nCount = 0; nCount < 100; nCount++)
                        {
                            if (File.Exists(tempDxDiag))
                                break;

                            Thread.Sleep(20);
                        }

                        // The file is polled for up to 100 × 20 ms = 2 seconds, because it may
                        // appear shortly after the process exits.
                        if (File.Exists(tempDxDiag))
                        {
                            var buffer = FileUtils.ReadFileIntoBuffer(tempDxDiag);
                            zip.AddDataBlob(buffer, "dxdiag.txt");

                            // kill file again
                            try
                            {
                                // The temp report is removed once its bytes are in the zip;
                                // failing to delete it is ignored.
                                File.Delete(tempDxDiag);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // save zip
            zip.SaveToFile(aCrashPacketFilename);
        }

        /// <summary>
        /// Builds the crash packet in the log folder and shows a message naming it. The process is
        /// killed at the end whether or not any reporting step worked.
        /// </summary>
        public virtual void PresentException(Exception aException)
        {
            var manifest = ApplicationManifest.Instance;

            try
            {

                // The name has minute resolution, so two crashes in the same minute write to the
                // same zip name.
                string dateTime = DateTime.Now.ToString("yyyy-MM-dd_HH_mm");

                string ciName = mLogPath + $"CrashInfo_{dateTime}.zip";

                CreateCrashPacket(ciName, aException);

                // copy filename to clipboard
                try
                {
                    // The clipboard is set through the UI dispatcher because WinForms clipboard
                    // access needs an STA thread, and the crash can arrive on any thread.
                    if (manifest != null)
                        manifest.UiDispatcher.Invoke(new Action(() => { CopyToClipboard(ciName); }));
                }
                catch
                {
                }

                try
                {
                    // FatalExit receives a text key, a default text and its arguments: {0} is the
                    // display name and {1} is the zip path.
                    if (manifest != null)
                        manifest.FatalExit("Elravo.Bootstrap.CrashWithInfo", "We are sorry but {0} has just crashed.\r\nTo help us detect the bug and remove it a ZIP package has been created and stored as\r\n{1}\r\n\r\nThis ZIP file contains logs and screenshot of all {0} windows at the time of the crash.\r\n\r\nPlease mail this file to support@vendor.example\r\nFor your convenience, we copied the above filename to the clipboard. Just use CTRL-V to paste its name into a attachment file selector of your mail client.", manifest.DisplayName, ciName);
                    else
                        OutputErrorMessage(string.Format("We are sorry but {0} has just crashed.\r\nTo help us detect the bug and remove it a ZIP package has been created and stored as\r\n{1}\r\n\r\nThis ZIP file contains logs and screenshot of all {0} windows at the time of the crash.\r\n\r\nPlease mail this file to support@vendor.example\r\nFor your convenience, we copied the above filename to the clipboard. Just use CTRL-V to paste its name into a attachment file selector of your mail client.", ApplicationName, ciName));
                }
                catch
                {
                }
            }
            catch
            {
                // Reached when building or saving the crash packet throws, so only the short
                // message without a file name is shown.
                try
                {
                    if (manifest != null)
                        manifest.FatalExit("Elravo.Bootstrap.CrashWithoutInfo", "We are sorry but {0} has just crashed.\r\nThis crash was so severe that it was not possible to create a crash info file.", manifest.DisplayName);
                    else
                        OutputErrorMessage(string.Format("We are sorry but {0} has just crashed.\r\nThis crash was so severe that it was not possible to create a crash info file.", ApplicationName));
                }
                catch
                {
                }

            }

            // Ends the process immediately, without running further shutdown code.
            Process.GetCurrentProcess().Kill();
        }

        #endregion

        #region Imports

        /// <summary>
        /// Native message trigger: an ANSI string plus an assertion flag, using the Cdecl
        /// convention. It is bound in AttachNative and cleared in DetachNative.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        protected delegate void TriggerMessage([In] string aMessage, bool aIsAssertion);

        /// <summary>
        /// Native mount-point registration: both the mount point name and the target path are
        /// passed as wide strings.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        protected delegate void AddNewMountPoint([In][MarshalAs(UnmanagedType.LPWStr)] string aMountPoint, [In][MarshalAs(UnmanagedType.LPWStr)] string aFilePath);

        #endregion

        #region Members

        /// <summary>
        /// The current AppDomain, set by SetupHandler when the process events are hooked.
        /// </summary>
        private AppDomain mDomain;
        /// <summary>
        /// Absolute manifest path worked out once in the constructor and read by LoadManifest.
        /// </summary>
        private readonly string mManifestFilename;
        /// <summary>
        /// Set by StartLogging only when the file-logging branch runs, otherwise it stays null.
        /// Crash packets, the /Logs/ mount point and manifest.LogPath all read it.
        /// </summary>
        private string mLogPath;

        static readonly bool sIsDebugBuild = false;
        /// <summary>
        /// Entry assembly, or the executing assembly when there is none; replaced by the unit test
        /// assembly under NUnit. LoadManifest reads it to set manifest.EntryAssembly.
        /// </summary>
        private Assembly mMainAssembly;

        /// <summary>
        /// Looked up with GetModuleHandle, which only finds a module already loaded into the
        /// process and never loads it.
        /// </summary>
        const string cSystemDll = "ElravoSystem.dll";

        /// <summary>
        /// Static so the named mutex stays referenced for the life of the process. One mutex exists
        /// per lower-cased technical name.
        /// </summary>
        private static Mutex sAppMutex;
        protected IntPtr mSystemDll;
        private IntPtr mLogCallbackSetter;
        private SetNativeLoggerCallback mLogCallbackSetterFunction;
        /// <summary>
        /// Holds the delegate whose raw pointer was handed to native code. Without this field the
        /// GC could collect the delegate and leave native code calling a dangling pointer.
        /// </summary>
        private NativeLoggerCallback mLoggerCallback;

        IntPtr mTriggerMessageFunctionAddress;
        TriggerMessage mTriggerMessage;

        IntPtr mAddNewMountPointFunctionAddress;

        AddNewMountPoint mAddNewMountPoint;


        private Assembly mUnitTestAssembly;
        /// <summary>
        /// Empty for major version 1, otherwise "&lt;major&gt;.x\" (for example "2.x\"). It is used
        /// inside the log and profile paths.
        /// </summary>
        private string mVersionFolder;

        const string cLogCallbackSetter = "SetLoggingCallback";
        const string cTriggerMessageFunctionName = "TriggerMessage";

        const string cAddNewMountPointFunctionName = "AddNewMountPoint";

        /// <summary>
        /// Mount point names passed to the native DLL: the startup folder, the log folder and a
        /// temp folder.
        /// </summary>
        const string cAppMountPoint = "/App/";
        const string cLogsMountPoint = "/Logs/";
        const string cTmpMountPoint = "/Tmp/";

        #endregion

        #region Properties 

        /// <summary>
        /// Null until StartLogging runs, so nothing that logs through it may be called earlier.
        /// </summary>
        public Logger.Logger BootLogger { get; private set; }

        /// <summary>
        /// Only used when NoFileLogging is set and the file-logging branch still runs
        /// (ForceLogLevel &gt; 0); otherwise a DummyLogger is used.
        /// </summary>
        public Logger.Logger ExternalLog { get; set; } = null;

        public bool UseModuleNameAsLogName { get; set; } = false;

        /// <summary>
        /// The setter normalizes the path with CleanPath, the same form StartLogging stores.
        /// </summary>
        public string LogPath
        {
            get { return mLogPath; }
            set { mLogPath = FileUtils.CleanPath(value); }
        }

        public static bool IsDebugBuild
        {
            get { return sIsDebugBuild; }
        }


        /// <summary>
        /// The file name of the entry assembly. GetEntryAssembly returns null when no managed entry
        /// point started the process, and then the manifest file name is used.
        /// </summary>
        protected virtual string ApplicationName
        {
            get
            {
                Assembly ass = Assembly.GetEntryAssembly();

                if (ass != null)
                    return FileUtils.GetFilename(ass.Location);

                return FileUtils.GetFilename(mManifestFilename);
            }
        }

        /// <summary>
        /// StartLogging reads this before any manifest exists, so at that point the value comes
        /// from ApplicationName passed through ToFilename.
        /// </summary>
        protected virtual string ApplicationTechnicalName
        {
            get
            {
                var manifest = ApplicationManifest.Instance;
                if (manifest == null)
                    return FileUtils.ToFilename(ApplicationName);

                return manifest.TechnicalName;
            }
        }

        public bool NoFileLogging { get; set; } = false;

        public bool WriteLogsToStartupDir { get; set; }

        /// <summary>
        /// Acts as a minimum: StartLogging raises a lower level to this value. Values above 3 land
        /// in the default case there and are reported as level 1.
        /// </summary>
        public int ForceLogLevel { get; set; }

        public bool DisableNitroLogger { get; set; }

        public bool AddConsoleLogger { get; set; } = false;

        /// <summary>
        /// Zero means the major version is read from the main assembly file; any other value
        /// replaces it.
        /// </summary>
        public int ForcedVersion { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Command line parameters are only stored if nothing set them earlier. The manifest is
        /// taken from the argument first, then the -manifest switch, then the single *.AppManifest
        /// file in the startup folder.
        /// </summary>
        protected ManifestLauncherBase(string[] aArgs, string aManifestFilename)
        {
            if (!CommandLineParams.ParamtersSet)
                CommandLineParams.SetParameters(aArgs);

            mManifestFilename = aManifestFilename;

            if (String.IsNullOrEmpty(aManifestFilename))
            {
                mManifestFilename = CommandLineParams.GetSwitchValue("manifest");

                if (String.IsNullOrEmpty(mManifestFilename))
                {
                    DirectoryInfo di = new DirectoryInfo(FileUtils.GetStartupPath());

                    var files = di.GetFiles("*.AppManifest");

                    // Both zero and several manifest files throw, because the choice would be
                    // ambiguous.
                    if (files.Length != 1)
                        throw new InvalidManifestException();

                    mManifestFilename = files[0].FullName;
                }
            }

            // A relative manifest name is made absolute against the startup folder, not the
            // current directory.
            mManifestFilename = FileUtils.MakeFullFilename(mManifestFilename, FileUtils.GetStartupPath());

            mTriggerMessage = null;
        }

        #endregion

        #region Internal Helper methods

        /// <summary>
        /// Uses BootLogger, so it must run after StartLogging. ProcessExit and the assembly events
        /// are always hooked; the -nocrashhandler switch only skips the crash handlers.
        /// </summary>
        protected void SetupHandler()
        {
            BootLogger.Debug("Setup Exception handlers called");

            mDomain = AppDomain.CurrentDomain;

            mDomain.ProcessExit += DomainProcessExit;

            if (!CommandLineParams.HasSwitch("nocrashhandler"))
            {
                // register UI exception handler and install us 
                mDomain.UnhandledException += DomainUnhandledException;
                // Dispatcher.CurrentDispatcher belongs to the calling thread, so only that
                // thread's dispatcher is covered; Setup calls this on the main thread.
                Dispatcher.CurrentDispatcher.UnhandledException += CurrentDispatcher_UnhandledException;
                Dispatcher.CurrentDispatcher.UnhandledExceptionFilter += CurrentDispatcher_UnhandledExceptionFilter;
            }

            mDomain.AssemblyLoad += DomainAssemblyLoad;
            mDomain.AssemblyResolve += DomainAssemblyResolve;
        }

        /// <summary>
        /// Setting RequestCatch makes the dispatcher raise UnhandledException next, where the
        /// exception is marked handled.
        /// </summary>
        private void CurrentDispatcher_UnhandledExceptionFilter(object sender, DispatcherUnhandledExceptionFilterEventArgs e)
        {
            BootLogger.DumpException(e.Exception, "Unhandled exception in UI-Dispatcher (Filter)");

            e.RequestCatch = true;
        }

        /// <summary>
        /// Marking the exception handled keeps the dispatcher running. UI-thread exceptions are
        /// therefore only logged and never reach PresentException.
        /// </summary>
        private void CurrentDispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            BootLogger.DumpException(e.Exception, "Unhandled exception in UI-Dispatcher");

            e.Handled = true;
        }

        /// <summary>
        /// Removes the splash before reporting. Under unit tests nothing is shown, so the test
        /// runner deals with the failure. A non-Exception ExceptionObject is passed on as null.
        /// </summary>
        protected virtual void DomainUnhandledException(object aSender, UnhandledExceptionEventArgs aArgs)
        {
            HideSlash();

            var manifest = ApplicationManifest.Instance;

            if (manifest == null || !manifest.IsUnitTested)
                PresentException(aArgs.ExceptionObject as Exception);
        }

        protected void ApplicationThreadException(object aSender, ThreadExceptionEventArgs aArgs)
        {
            HideSlash();

            var manifest = ApplicationManifest.Instance;

            if (manifest == null || !manifest.IsUnitTested)
                PresentException(aArgs.Exception);
        }

        /// <summary>
        /// Failures while destroying the splash are ignored, since this runs while a crash is
        /// already being handled.
        /// </summary>
        private void HideSlash()
        {
            try
            {
                SplashScreen.DestroySplash();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Logs failed lookups except satellite resource probes (names containing ".resources, V"),
        /// which fail routinely. Returning null lets the runtime report the failure as usual.
        /// </summary>
        private Assembly DomainAssemblyResolve(object aSender, ResolveEventArgs aArgs)
        {
            if (!String.IsNullOrEmpty(aArgs.Name) && !aArgs.Name.Contains(".resources, V"))
                BootLogger.Warning("Failed to resolve assembly: '{0}'", aArgs.Name);

            return null;
        }

        /// <summary>
        /// Returns true for any assembly whose name starts with "ManagedInjector"; finding the
        /// companion executable next to it only adds a debug log line.
        /// </summary>
        private bool DetectSnoop(AssemblyLoadEventArgs aArgs)
        {
            // is it the ManagedInjector?
            if (!aArgs.LoadedAssembly.FullName.StartsWith("ManagedInjector"))
                return false;

            string path = FileUtils.GetPath(aArgs.LoadedAssembly.ManifestModule.FullyQualifiedName);

            bool foundSnoopFile = System.IO.File.Exists(path + "Snoop.exe");
            if (foundSnoopFile)
                ApplicationManifest.GetLogger().Debug("Snoop detected");

            return true;
        }

        /// <summary>
        /// Same pattern as DetectSnoop: any assembly named "Hook..." counts as a match, and the
        /// executable check only affects logging.
        /// </summary>
        private bool DetectWpfInspector(AssemblyLoadEventArgs aArgs)
        {
            // is it the inspector hook?
            if (!aArgs.LoadedAssembly.FullName.StartsWith("Hook"))
                return false;

            string path = FileUtils.GetPath(aArgs.LoadedAssembly.ManifestModule.FullyQualifiedName);

            bool foundFile = System.IO.File.Exists(path + "Inspector.exe");
            if (foundFile)
                ApplicationManifest.GetLogger().Debug("Inspector detected");

            return true;
        }

        /// <summary>
        /// A match from either check ends the process at once with exit code 0. Errors during
        /// detection are ignored so ordinary loads continue.
        /// </summary>
        private void DomainAssemblyLoad(object aSender, AssemblyLoadEventArgs aArgs)
        {
            BootLogger.Trace("Assembly '{0}' loaded.", aArgs.LoadedAssembly.FullName);

            try
            {
                // detect snoop / inspector
                if (DetectSnoop(aArgs) || DetectWpfInspector(aArgs))
                {
                    Environment.Exit(0);
                }
            }
            catch
            {
            }
        }

        protected void ProcessCommonCommandLineParams()
        {
            // do single core switch if wanted
            if (CommandLineParams.HasSwitch("singlecpu"))
            {
                BootLogger.Info("Switching to single cpu mode");
                // The affinity mask is a bit field: 1 restricts the process to CPU 0 alone.
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)1;
            }

            if (CommandLineParams.HasSwitch("dualcpu"))
            {
                BootLogger.Info("Switching to dual cpu mode");
                // 3 is binary 11, meaning CPUs 0 and 1. If both switches are given, this one wins
                // because it runs second.
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)3;
            }

            // create splash here for the new clean draw of it
            if (!CommandLineParams.HasSwitch("nosplash"))
            {
                // Runs after logging exists but before the manifest loads, so a subclass splash
                // cannot use the manifest yet.
                BootLogger.Debug("Creating splash");
                OnCreateSplash();
            }
        }

        /// <summary>
        /// Forces the static constructors of every type marked RunClassConstructorOnStartUp, but
        /// only in assemblies already loaded at call time. A throwing constructor is skipped
        /// silently.
        /// </summary>
        protected void RunClassConstructors()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var types = assembly.GetTypes();

                foreach (var t in types)
                {
                    if (t.GetCustomAttributes(typeof(RunClassConstructorOnStartUpAttribute), true).Length > 0)
                    {
                        try
                        {
                            RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depends on StartLogging having set mMainAssembly and mVersionFolder. After the loader
        /// runs, ApplicationManifest.Instance is expected to be set; the launcher attaches itself
        /// to it and fills in runtime values.
        /// </summary>
        protected void LoadManifest()
        {
            BootLogger.Info("Loading Manifest from: {0}", mManifestFilename);

            var loader = new Manifests.ManifestLoader();
            loader.LoadApplicationManifest(mManifestFilename, BootLogger);

            var manifest = ApplicationManifest.Instance;
            manifest.Launcher = this;

            var mainVersion = FileUtils.GetVersionString(mMainAssembly.ManifestModule.FullyQualifiedName, false, 1);

            // set up all vars
            bool isOnlyInstance;
            // A named mutex per lower-cased technical name, kept in a static field.
            sAppMutex = new Mutex(false, "Mtx_" + manifest.TechnicalName.ToLower(), out isOnlyInstance);

            manifest.EntryAssembly = mMainAssembly;
            manifest.IsUnitTested = mUnitTestAssembly != null;
            manifest.IsInteractive = !manifest.IsUnitTested && !CommandLineParams.HasSwitch("NoUI");
            // The user profile goes under roaming AppData and the application profile under
            // ProgramData, each in a fixed vendor folder plus the technical name. -forceprofile
            // replaces only the user profile path.
            manifest.UserProfileFolderPath = FileUtils.CleanPath($"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\\{"Talmevia"}\\{manifest.TechnicalName}\\");
            manifest.ApplicationProfilePath = FileUtils.CleanPath($"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\{"Talmevia"}\\{manifest.TechnicalName}\\");

            // force profile folder switch
            var forceProfile = CommandLineParams.GetSwitchValue("forceprofile");
            if (!String.IsNullOrEmpty(forceProfile))
                manifest.UserProfileFolderPath = FileUtils.CleanPath(forceProfile);

            manifest.VersionFolderName = mVersionFolder;
            // When StartLogging skipped file logging, mLogPath is null and the log path falls back
            // to the version-specific user profile plus "Logs\".
            manifest.LogPath = FileUtils.CleanPath(mLogPath ?? manifest.VersionSpecificUserProfileFolderPath + "Logs\\");
            manifest.IsDevelopment = CommandLineParams.HasSwitch("dev");
            manifest.IsDebugBuild = IsDebugBuild;

            // make sure folders actually exist
            Directory.CreateDirectory(manifest.UserProfileFolderPath);
            Directory.CreateDirectory(manifest.ApplicationProfilePath);

            // setup important stuff
            Debug.Listeners.Clear();
            // The default listeners are removed first, so Debug output goes only to this listener,
            // set up for interactive or test runs.
            Debug.Listeners.Add(new ElravoDefaultTraceListener(manifest.IsInteractive, manifest.IsUnitTested));

            // print a module list for downloadable parts
            var modules = manifest.GetModuleList();

            BootLogger.Info("List of program modules:");
            foreach (var item in modules)
            {
                BootLogger.Info("  {0} ({1})", item.Name, item.VersionNumber);
            }

            // load the default language package
            manifest.LoadTextRepository();
        }


        protected void Shutdown()
        {
            BootLogger.Info("Shutting down Launcher");

            try
            {
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                GC.WaitForPendingFinalizers();

                // need to give the garbage collector enough time to clean all out. otherwise it might still interfere
                Thread.Sleep(250);
            }
            catch (Exception ex)
            {
                BootLogger.DumpException(ex, "Exception catched while shutting down and collecting garbage");
            }
        }

        /// <summary>
        /// Order matters. Dependencies are resolved before any group loads, and launcher packages
        /// load before AttachNative so the native DLL can already be in the process. Texts load
        /// before the dependency checks that display localized progress, and System loads before
        /// Application.
        /// </summary>
        protected void Initialize()
        {
            BootLogger.Trace("Initializing application");

            var manifest = ApplicationManifest.Instance;
            manifest.State = ApplicationState.Initializing;

            // Only ManifestException is turned into a FatalExit; any other exception propagates
            // out of Setup.
            try
            {
                // handle dependencies
                manifest.ResolvePackageDependencies();

                // load packages of launcher group
                manifest.LoadPackages(PackageLoadingGroup.Launcher);

                // get the native code
                AttachNative();

                // load the main text repository(packages)
                SplashScreen.UpdateSplash(manifest.TextRepository.LocalizeString("Elravo.Bootstrap.LoadingTexts"));

                manifest.LoadTextRepositoryPackages();

                // check for system packages
                SplashScreen.UpdateSplash(manifest.TextRepository.LocalizeString("Elravo.Bootstrap.CheckingDependencies"));

                manifest.CheckSystemDependencies();

                // check dependencies
                if (!OnCheckDependencies())
                {
                    // A subclass returning false from OnCheckDependencies ends startup through the
                    // FatalExit below.
                    throw new ManifestException("Elravo.Bootstrap.DependencyCheckFailed", null);
                }

                // load system and application packages
                manifest.LoadPackages(PackageLoadingGroup.System);
                manifest.LoadPackages(PackageLoadingGroup.Application);

                // allow apps to patch in more stuff
                OnPackagesLoaded();
                // Initialized is set only when every step above succeeded.
                manifest.State = ApplicationState.Initialized;
            }
            catch (ManifestException ex)
            {
                // make sure we have no progress
                SplashScreen.HideSplash();

                // fatal exit
                manifest.FatalExit(ex.Message, "Error initializing application", ex.Params);
            }
        }

        /// <summary>
        /// Unloads in reverse load order. Native bindings are dropped while the launcher packages
        /// are still loaded. DomainProcessExit checks for the final Deinitialized state.
        /// </summary>
        protected void Deinitialize()
        {
            var manifest = ApplicationManifest.Instance;
            manifest.State = ApplicationState.Deinitializing;

            // unload packages
            manifest.UnloadPackages(PackageLoadingGroup.Application, false);
            manifest.UnloadPackages(PackageLoadingGroup.System, false);

            DetachNative();

            manifest.UnloadPackages(PackageLoadingGroup.Launcher, false);

            manifest.State = ApplicationState.Deinitialized;
        }

        /// <summary>
        /// Rebuilds the switch list from a .cfg file followed by the real command line. It runs
        /// first in Setup because every later step reads switches; -nocfg skips it.
        /// </summary>
        private void AddSwitchesFromConfig()
        {
            if (CommandLineParams.HasSwitch("nocfg"))
                return;

            bool loadFromCmdLine = true;

            string filename = FileUtils.GetStartupPath() + FileUtils.GetStartupApplicationName(); // we use startup application name, because in tests folder the 'dotnetfx' would spew wrong values
            // Swaps the extension after the last dot, so "Tool.exe" becomes "Tool.cfg".
            string configFile = filename.Substring(0, filename.LastIndexOf(".")) + ".cfg";

            // check for a manually forced cfg-file in order to support
            // maintaining several ini-files for one exe. This is mainly
            // useful for different test configs for test suites.
            string[] cmdLineParams = Environment.GetCommandLineArgs();

            // A single argument such as "@suite.cfg" selects "suite.cfg" as the config file, and
            // the command line is then not appended.
            if (cmdLineParams.Length == 2 && cmdLineParams[1].StartsWith("@"))
            {
                configFile = cmdLineParams[1].Substring(1);

                // if this is the case, then use exclusively command line args
                // and nothing from EXE+CFG
                loadFromCmdLine = false;
            }

            // check if inifile exists
            if (!File.Exists(configFile))
                return;

            // Read as code page 1252; a null result means nothing could be loaded and the method
            // stops.
            string fileContent = FileUtils.LoadTextFile(configFile, Encoding.GetEncoding(1252));
            if (fileContent==null)
                return;

            // split into lines
            List<string> cmdSwitches = new List<string>();
            // Splits only on CRLF, so a file with bare LF line ends becomes one line.
            cmdLineParams = fileContent.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int nCount = 0; nCount < cmdLineParams.Length; nCount++)
            {
                if (String.IsNullOrEmpty(cmdLineParams[nCount]))
                    continue;

                // handle comments
                if (cmdLineParams[nCount][0] == ';')
                    continue;

                //handle commands -maxspin 0.80
                if (cmdLineParams[nCount][0] == '-' || cmdLineParams[nCount][0] == '/')
                {
                    // "-maxspin 0.80" yields "-maxspin" and "0.80". "/name "a b"" yields "/name"
                    // and a b with the surrounding quotes removed. A switch without a space is
                    // added unchanged.
                    var spaceIndex = cmdLineParams[nCount].IndexOf(' ');
                    if (spaceIndex > 0)
                    {
                        // add switch name
                        var switchName = cmdLineParams[nCount].Substring(0, spaceIndex).Trim();
                        cmdSwitches.Add(switchName);

                        // add value
                        var value = cmdLineParams[nCount].Substring(spaceIndex).Trim();
                        if (value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\""))
                        {
                            value = value.Substring(1, value.Length - 2);
                        }

                        cmdSwitches.Add(value);

                    }
                    else
                    {
                        // parameter without value
                        cmdSwitches.Add(cmdLineParams[nCount]);
                    }

                }
                else
                {
                    // just add line directly
                    cmdSwitches.Add(cmdLineParams[nCount]);
                }
            }

            // add directly-specified command line options
            if (loadFromCmdLine)
            {
                // Arguments start at index 1, skipping the executable path, and are appended after
                // the config entries.
                cmdLineParams = Environment.GetCommandLineArgs();
                for (int nCount = 1; nCount < cmdLineParams.Length; nCount++)
                    cmdSwitches.Add(cmdLineParams[nCount]);
            }

            // set combined cfg-file and direct params 
            CommandLineParams.SetParameters(cmdSwitches);
        }

        /// <summary>
        /// Shows a message box only when a manifest exists and the app is interactive; otherwise
        /// the message is dropped.
        /// </summary>
        private void OutputErrorMessage(string aMessage)
        {
            var manifest = ApplicationManifest.Instance;
            if (manifest != null && manifest.IsInteractive)
                System.Windows.Forms.MessageBox.Show(aMessage, ApplicationName);
        }

        /// <summary>
        /// Reports tests as running when nunit.framework.dll is loaded. The test assembly is then
        /// the first loaded assembly in the same folder as this one that references
        /// nunit.framework; it stays null if none matches.
        /// </summary>
        private void CheckForUnitTests(out bool aTestsRunning, out Assembly aUnitTestAssembly)
        {
            // get all loaded assemblies
            List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());

            aTestsRunning = false;
            aUnitTestAssembly = null;

            // search for the well known nunit module
            foreach (Assembly assembly in assemblies)
            {
                if (assembly.ManifestModule.Name.ToLower() == "nunit.framework.dll")
                {
                    aTestsRunning = true;
                    break;
                }
            }

            if (aTestsRunning)
            {
                // get current startup path
                string path = FileUtils.GetPath(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName).ToLower();

                // search for a assembly with the same path, which is most probably the unit test assembly
                foreach (Assembly assembly in assemblies)
                {
                    if (FileUtils.GetPath(assembly.ManifestModule.FullyQualifiedName).ToLower() != path)
                        continue;

                    var referencedAssemblies = assembly.GetReferencedAssemblies();

                    // search for references to nunit
                    foreach (AssemblyName name in referencedAssemblies)
                    {
                        if (name.Name.ToLower() == "nunit.framework")
                        {
                            aUnitTestAssembly = assembly;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the manifest has no entry point. A target that isn't an
        /// IApplicationRunner is only logged as fatal.
        /// </summary>
        private void Execute()
        {
            var manifest = ApplicationManifest.Instance;

            // execute application
            if (manifest.EntryPoint != null)
            {
                SplashScreen.UpdateSplash(manifest.TextRepository.LocalizeString("Elravo.Bootstrap.Starting"));

                IApplicationRunner runner = manifest.EntryPoint.CreateTarget() as IApplicationRunner;
                if (runner != null)
                    runner.RunApplication();
                else
                    BootLogger.Fatal("IApplicationRunner entry point not found.");
            }
        }

        /// <summary>
        /// Sets up BootLogger and mLogPath, and also picks mMainAssembly and mVersionFolder, which
        /// LoadManifest needs later. Level defaults to 2 (fatal, error, info, warning, attention,
        /// note).
        /// </summary>
        private void StartLogging()
        {
            int logLevel = 2;

            string switchValue = CommandLineParams.GetSwitchValue("loglevel");
            int level;

            // The switch is clamped to 0..3, so "-loglevel 7" becomes 3; text that is not a number
            // keeps 2.
            if (switchValue != null && int.TryParse(switchValue, out level))
                logLevel = Math.Max(Math.Min(level, 3), 0);

            // use guaranteed log level
            if (ForceLogLevel > logLevel)
                logLevel = ForceLogLevel;

            string name = ApplicationName;
            string technicalName = ApplicationTechnicalName;
            Logger.NitroLogger nlogger = null;

            // try to find top level module
            bool testRunning;
            // check whether we are unit tested or not
            CheckForUnitTests(out testRunning, out mUnitTestAssembly);

            // assume we run from a direct assembly
            mMainAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

            // set technical name to assembly filename 
            if (UseModuleNameAsLogName)
                technicalName = FileUtils.GetBasename(mMainAssembly.ManifestModule.FullyQualifiedName);

            // create log for receiving yellow pages in debugging environment
            nlogger = DisableNitroLogger ? null : Logger.NitroLogger.GetLogger(name);

            // create version dependant filename
            string version = ForcedVersion == 0 ? 
                FileUtils.GetVersionString(mMainAssembly.ManifestModule.FullyQualifiedName, false, 1) :
                ForcedVersion.ToString();

            // Major version "1" gives an empty folder, while "3" gives "3.x\".
            mVersionFolder = version != "1" ? version + ".x\\" : string.Empty;

            // log for later
            if (((logLevel > 0) || (testRunning && mUnitTestAssembly != null)) && !NoFileLogging || ForceLogLevel > 0)
            {
                string forceProfile = CommandLineParams.GetSwitchValue("forceprofile");
                bool preferWriteLogsToStartupDir = WriteLogsToStartupDir;

                if (!string.IsNullOrEmpty(forceProfile))
                {
                    mLogPath = $"{FileUtils.CleanPath(forceProfile)}Logs\\";
                }
                else
                {
                    mLogPath = $"{Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\\Talmevia\\{technicalName}\\{mVersionFolder}Logs\\";

                    // A true WriteLogToStartupDir value under HKCU\Software\<vendor> also selects
                    // the startup folder; this is skipped when -forceprofile is given.
                    preferWriteLogsToStartupDir = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.CurrentUser, @"Software\Talmevia", "WriteLogToStartupDir", false) || WriteLogsToStartupDir;
                }

                // Under NUnit, logs go to the startup folder at full level, the log is named after
                // the test assembly, and that assembly becomes the main assembly.
                if (testRunning && mUnitTestAssembly != null)
                {
                    // log for unit tests in startup dir/Logs
                    preferWriteLogsToStartupDir = true;
                    logLevel = 3;

                    name = FileUtils.GetFilename(mUnitTestAssembly.ManifestModule.FullyQualifiedName);

                    // use assembly of unit tests for manifest retrieval
                    mMainAssembly = mUnitTestAssembly;
                }

                string startupLogPath;

                // The startup "Logs\" folder is used only if it is writable; otherwise the profile
                // path is kept.
                if (preferWriteLogsToStartupDir || WriteLogsToStartupDir)
                {
                    startupLogPath = FileUtils.GetStartupPath() + "Logs\\";

                    if (FileUtils.IsValidWritablePath(startupLogPath))
                    {
                        mLogPath = startupLogPath;
                    }
                }

                // The -fld switch overrides every path chosen above.
                mLogPath = CommandLineParams.GetSwitchValue("fld", mLogPath);
                mLogPath = FileUtils.CleanPath(mLogPath);

                // take logfile from 
                string logFile = mLogPath + $"{technicalName}.log";

                try
                {
                    Logger.Logger logger = null;

                    // make sure path exists
                    if (!NoFileLogging)
                    {
                        FileUtils.SafeCreateDirectory(FileUtils.GetPath(logFile));
                        // FlushAlways is on in debug builds or with -flushlog.
                        logger = new Logger.FileLogger(logFile, true);
                        ((Logger.FileLogger) logger).FlushAlways = IsDebugBuild || CommandLineParams.HasSwitch("flushlog");
                    }
                    else
                    {
                        logger = ExternalLog ?? new Logger.DummyLogger();
                    }

                    // setup default App logger
                    Logger.Logger.AppLogger = logger;

                    // With a NitroLogger, it becomes BootLogger and the file logger is added as
                    // one of its targets, so entries reach both.
                    if (nlogger != null)
                    {
                        nlogger.AddNameForAlternates = false;
                        BootLogger = nlogger;
                        nlogger.AddTarget(logger);
                    }
                    else
                    {
                        BootLogger = logger;
                    }
                }
                catch (IOException)
                {
                    // If the log file cannot be created, only the NitroLogger (or a DummyLogger)
                    // is kept, and mLogPath still names the failed folder.
                    Logger.Logger logger2 = nlogger;
                    if (logger2 == null)
                        logger2 = new Logger.DummyLogger();
                    BootLogger = logger2;

                    if (nlogger != null)
                        nlogger.Error("Unable to create file for logging, using Logging window as only destination");
                }
            }
            else
            {
                // With file logging off, a DummyLogger forwards to the NitroLogger when there is
                // one.
                BootLogger = new Logger.DummyLogger();

                if (nlogger != null)
                    BootLogger.AddTarget(nlogger);
            }

            if (AddConsoleLogger)
            {
                var l = new Logger.ConsoleLogger();
                l.SetFullLogging();
                BootLogger.AddTarget(l);
            }

            if (CommandLineParams.HasSwitch("LogToDebugOut"))
            {
                var l = new Logger.DebugOutLogger();
                l.SetFullLogging();
                BootLogger.AddTarget(l);
            }

            // With level 1, info entries are dropped. Level 3 logs everything, but Debug entries
            // only in debug builds.
            switch (logLevel)
            {
                case 0:
                    BootLogger.MakeSilent();
                    break;

                case 1:
                    BootLogger.SetLogLevel(LogEntryType.Fatal, LogEntryType.Error, LogEntryType.Warning, LogEntryType.Attention);
                    break;

                case 2:
                    BootLogger.SetLogLevel(LogEntryType.Fatal, LogEntryType.Error, LogEntryType.Info, LogEntryType.Warning, LogEntryType.Attention, LogEntryType.Note);
                    break;

                case 3:
                    BootLogger.SetFullLogging();

                    if (!IsDebugBuild)
                        BootLogger.RemoveLogLevel(LogEntryType.Debug);

                    break;

                // Only reached through a ForceLogLevel above 3; it logs fatal, error, warning and
                // info, and is reported as level 1.
                default:
                    BootLogger.SetLogLevel(LogEntryType.Fatal, LogEntryType.Error, LogEntryType.Warning, LogEntryType.Info);
                    logLevel = 1;
                    break;
            }

            // Copies the chosen level to the targets, including the file logger added under the
            // NitroLogger.
            if (nlogger != null)
                BootLogger.PushLogLevelToTargets();

            // log basic information
            BootLogger.Info("=========================================");
            BootLogger.Info("Launching {1} '{0}'", name, testRunning ? "UnitTest" : "Application");
            BootLogger.Info("Params: {0}", CommandLineParams.AsString());
            BootLogger.Info("CmdLine: {0}", Environment.CommandLine);
            BootLogger.Info("-----------------------------------------");
            BootLogger.Info("OS:            {0}", Environment.OSVersion.VersionString);
            BootLogger.Info("Debug-Build:   {0}", IsDebugBuild.ToString());
            // An 8-byte pointer means the process itself runs as 64-bit, independent of the OS
            // line below.
            BootLogger.Info("64-Bit build:  {0}", (Marshal.SizeOf(typeof(IntPtr)) == 8).ToString());
            BootLogger.Info("64-Bit system: {0}", Win32.Kernel32.Is64BitOperatingSystem().ToString());
            BootLogger.Info("Log level:     {0}", logLevel);
            BootLogger.Info("Writing to:    {0}", mLogPath);
            BootLogger.Info("Starting from: {0}", mMainAssembly.ManifestModule.FullyQualifiedName);
            BootLogger.Info("Version:       {0}", FileUtils.GetVersionString(mMainAssembly.ManifestModule.FullyQualifiedName));

            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                BootLogger.Info("{0}: {1}", screen.DeviceName, Win32.User32.GetScreenDisplayName(screen));
            }

            BootLogger.Info("=========================================");
        }

        /// <summary>
        /// Binds optional exports of the system DLL, which must already be loaded. Each export is
        /// looked up independently, so a missing one only skips its own setup.
        /// </summary>
        private void AttachNative()
        {
            var manifest = ApplicationManifest.Instance;

            mSystemDll = Win32.Kernel32.GetModuleHandle(cSystemDll);

            if (mSystemDll != IntPtr.Zero)
            {
                mLogCallbackSetter = Win32.Kernel32.GetProcAddress(mSystemDll, cLogCallbackSetter);

                if (mLogCallbackSetter != IntPtr.Zero)
                {
                    mLogCallbackSetterFunction = (SetNativeLoggerCallback)Marshal.GetDelegateForFunctionPointer(mLogCallbackSetter, typeof(SetNativeLoggerCallback));

                    // Stored in a field first so the delegate stays alive as long as native code
                    // holds its pointer.
                    mLoggerCallback = LoggerCallback;

                    IntPtr ptr = Marshal.GetFunctionPointerForDelegate(mLoggerCallback);

                    mLogCallbackSetterFunction(ptr);
                }

                mTriggerMessageFunctionAddress = Win32.Kernel32.GetProcAddress(mSystemDll, cTriggerMessageFunctionName);
                if (mTriggerMessageFunctionAddress != IntPtr.Zero)
                {
                    mTriggerMessage = (TriggerMessage)Marshal.GetDelegateForFunctionPointer(mTriggerMessageFunctionAddress, typeof(TriggerMessage));

                    BootLogger.Info("Set-up 'TriggerMessage' Handler");
                }

                mAddNewMountPointFunctionAddress = Win32.Kernel32.GetProcAddress(mSystemDll, cAddNewMountPointFunctionName);

                if (mAddNewMountPointFunctionAddress != IntPtr.Zero)
                {
                    mAddNewMountPoint = (AddNewMountPoint) Marshal.GetDelegateForFunctionPointer(mAddNewMountPointFunctionAddress, typeof(AddNewMountPoint));
                    // Registers the startup folder as /App/ and the log folder as /Logs/; mLogPath
                    // may be null when file logging was skipped.
                    mAddNewMountPoint(cAppMountPoint, FileUtils.CleanPath(FileUtils.GetStartupPath()));
                    BootLogger.Trace("Set-up Mount-Point '{0}' to path '{1}'", cAppMountPoint, FileUtils.CleanPath(FileUtils.GetStartupPath()));

                    mAddNewMountPoint(cLogsMountPoint, mLogPath);
                    BootLogger.Trace("Set-up Mount-Point '{0}' to path '{1}'", cLogsMountPoint, mLogPath);

                    // try to find a temp path
                    var tmpPath = Environment.GetEnvironmentVariable($"{manifest.TechnicalName}_TEMP") ?? Environment.GetEnvironmentVariable("TMP") ??
                                  Environment.GetEnvironmentVariable("TEMP");

                    // The temp path comes from <TechnicalName>_TEMP, then TMP, then TEMP; /Tmp/ is
                    // not registered when all three are unset.
                    if (!string.IsNullOrEmpty(tmpPath))
                    {
                        mAddNewMountPoint(cTmpMountPoint, FileUtils.CleanPath(tmpPath));
                        BootLogger.Trace("Set-up Mount-Point '{0}' to path '{1}'", cTmpMountPoint, tmpPath);
                    }
                }
            }
            else
            {
                BootLogger.Trace("No native code logger found. Not attached");
            }
        }

        /// <summary>
        /// Only the trigger delegate is released; the log callback stays registered with native
        /// code and alive through mLoggerCallback.
        /// </summary>
        private void DetachNative()
        {
            mTriggerMessage = null;
        }

        /// <summary>
        /// Text up to and including the first '|' is dropped when the bar is not at position 0, so
        /// "Core|Loaded" logs "Loaded". Codes 0–3 map to Info, Warning, Error and Fatal; code 7,
        /// for example, logs as Info with the code noted in the text.
        /// </summary>
        private void LoggerCallback(int aCode, string aMessage)
        {
            if (aMessage == null)
                return;

            int pos = aMessage.IndexOf("|");
            if (pos > 0)
                aMessage = aMessage.Substring(pos + 1);

            LogEntryType type;

            switch (aCode)
            {
                case 0:
                    type = LogEntryType.Info;
                    break;

                case 1:
                    type = LogEntryType.Warning;
                    break;

                case 2:
                    type = LogEntryType.Error;
                    break;

                case 3:
                    type = LogEntryType.Fatal;
                    break;

                default:
                    type = LogEntryType.Info;
                    aMessage = $"Message with unknown code {aCode} found. Text:\r\n{aMessage}";
                    break;
            }

            BootLogger.AddEntry(type, aMessage);
        }

        #endregion

        #region Main Methods

        /// <summary>
        /// Order matters: switches first, then logging, because everything after logs through
        /// BootLogger; then handlers, common switches, the manifest and finally package
        /// initialization.
        /// </summary>
        public void Setup()
        {
            try
            {
                // A thread name can be set only once, so a second Setup on the same thread would
                // throw here; the try ignores that.
                Thread.CurrentThread.Name = "MainThread";
            }
            catch
            {}

            // this needs to be setup _first_ since the switch are retrieved afterwards!

            // run parameters from cfg file
            AddSwitchesFromConfig();

            // try to attach to an existing console of the process
			Win32.Kernel32.AttachConsole(-1);

            // reopen std output channels
            Console.OpenStandardError();
            Console.OpenStandardOutput();
            Console.OpenStandardInput();

            StartLogging();

            BootLogger.Debug("Setup() called");

            // add global handlers
            SetupHandler();

            BootLogger.Trace("Attaching to console window if present and reopen output channels");

            // process common command line parameters
            ProcessCommonCommandLineParams();

            // load manifest
            LoadManifest();

            // load packages and run initializers etc.
            Initialize();
        }


        /// <summary>
        /// Only deinitializes packages; shutdown-time GC happens later in DomainProcessExit.
        /// </summary>
        public void TearDown()
        {
            // unload remaining packages and call finalizers
            Deinitialize();
        }


        /// <summary>
        /// Always returns 0 when it returns; exceptions from Setup or Execute that escape are not
        /// caught here.
        /// </summary>
        public int Run()
        {
            Setup();
            Execute();
            TearDown();

            return 0;
        }

        #endregion

        protected virtual void OnCreateSplash()
        {
        }

        /// <summary>
        /// Returning false makes Initialize throw a ManifestException, which ends in FatalExit.
        /// </summary>
        protected virtual bool OnCheckDependencies()
        {
            return true;
        }

        /// <summary>
        /// Runs after all package groups loaded but before the state becomes Initialized.
        /// </summary>
        protected virtual void OnPackagesLoaded()
        {
        }

        /// <summary>
        /// Clipboard failures, for example another process holding it open, are ignored.
        /// </summary>
        private void CopyToClipboard(string aFilename)
        {
            try
            {
                System.Windows.Forms.Clipboard.SetText(aFilename);
            }
            catch
            {
            }
        }

        #region Thread and Exception Handling

        /// <summary>
        /// Any exit that arrives before TearDown reached Deinitialized, or before a manifest
        /// existed, is treated as a crash and ends with Kill after logging.
        /// </summary>
        protected virtual void DomainProcessExit(object aSender, EventArgs aArgs)
        {
            var manifest = ApplicationManifest.Instance;

            // if no manifest has been created, we assume a pre-life quit
            bool killMe = manifest == null;

            if (manifest != null)
            {
                if (manifest.State != ApplicationState.Deinitialized)
                {
                    BootLogger.Warning("Reached ProcessExit event without being deinitialized properly. Assuming crash and kill myself.");

                    manifest.State = ApplicationState.Crashing;
                    killMe = true;
                }

                Shutdown();
            }

            BootLogger.Attention("Loggable application scope left.");

            if (killMe)
                Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Safe to call before StartLogging; the exception is then dropped.
        /// </summary>
        protected void DumpException(Exception aException)
        {
            if (BootLogger != null)
                //Guard against BootLogger not having been instantiated yet.
                BootLogger.DumpException(aException);
        }

        #endregion

        #region handle debug builds

        /// <summary>
        /// Conditional("DEBUG") removes every call to this method from builds without the DEBUG
        /// symbol.
        /// </summary>
        [Conditional("DEBUG")]
        private static void IsDebug(ref bool aFlag)
        {
            aFlag = true;
        }

        #endregion
    }
}
