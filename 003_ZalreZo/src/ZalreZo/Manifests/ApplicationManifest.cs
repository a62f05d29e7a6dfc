using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using Elravo.Localization;
using ZalreZo.Bootstrapping;
using ZalreZo.Localization;
using ZalreZo.Manifests.Data;
using ZalreZo.StaticUtils;

namespace ZalreZo.Manifests
{
    /// <summary>
    /// The manifest of the running application: identity, paths, state, packages and texts.
    /// </summary>
    public class ApplicationManifest : ManifestBase
    {
        private static readonly string[] sSystemAssemblyPrefixes = { "mscorlib", "netstandard", "System", "Microsoft", "WindowsBase", "Presentation", "Mono." };

        private List<Package> mPackages = new List<Package>();
        private QmlTextRepositoryReader mTextReader;

        internal ApplicationManifest()
        {
            TextRepository = new ApplicationTextRepository();
            UiDispatcher = Dispatcher.CurrentDispatcher;
            WindowEnumerator = new WindowEnumerator();
            State = ApplicationState.Uninitialized;
        }

        public static ApplicationManifest Instance { get; internal set; }

        /// <summary>
        /// Logger of the application manifest, or the application logger before the manifest is loaded.
        /// </summary>
        public static ILogger GetLogger()
        {
            return Instance != null ? Instance.Logger : ZalreZo.Logger.Logger.AppLogger;
        }

        /// <summary>
        /// Dispatcher of the UI thread: the manifest's, else the current thread's.
        /// </summary>
        public static Dispatcher GetUiDispatcher()
        {
            return Instance != null ? Instance.UiDispatcher : Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Runs aFunc on the UI thread; inline on that thread or when not interactive (no dispatcher loop runs).
        /// </summary>
        public static T InvokeUiDispatcher<T>(Func<T> aFunc, DispatcherPriority aPriority)
        {
            Dispatcher lDispatcher = GetUiDispatcher();
            if (!IsUiLoopRunning || lDispatcher.CheckAccess())
                return aFunc();

            // queued and awaited: Mono's Dispatcher.Invoke from another thread runs the call but never returns
            T lResult = default(T);
            Exception lError = null;
            using (ManualResetEvent lDone = new ManualResetEvent(false))
            {
                lDispatcher.BeginInvoke(aPriority, new Action(() =>
                {
                    try { lResult = aFunc(); }
                    catch (Exception lEx) { lError = lEx; }
                    finally { lDone.Set(); }
                }));
                lDone.WaitOne();
            }
            if (lError != null)
                throw lError;
            return lResult;
        }

        /// <summary>
        /// Queues aAction on the UI thread; runs it inline when not interactive (no dispatcher loop runs).
        /// </summary>
        public static void BeginInvokeUiDispatcher(Action aAction, DispatcherPriority aPriority)
        {
            if (!IsUiLoopRunning)
                aAction();
            else
                GetUiDispatcher().BeginInvoke(aPriority, aAction);
        }

        /// <summary>
        /// Logs the exception and ends the process.
        /// </summary>
        public static void FatalExit(Exception aException)
        {
            GetLogger().DumpException(aException, "Fatal error");
            Console.Error.WriteLine(aException);
            Environment.Exit(1);
        }

        private static bool IsUiLoopRunning
        {
            get { return Instance != null && Instance.IsInteractive; }
        }

        #region Identity and paths

        public ManifestLauncherBase Launcher { get; set; }
        public string TechnicalName { get; internal set; }
        public string DisplayName { get; internal set; }
        public Assembly EntryAssembly { get; set; }
        public bool IsUnitTested { get; set; }
        public bool IsDevelopment { get; set; }
        public bool IsDebugBuild { get; set; }
        public string UserProfileFolderPath { get; set; }
        public string ApplicationProfilePath { get; set; }
        public string VersionFolderName { get; set; }
        public string LogPath { get; set; }

        public string VersionSpecificUserProfileFolderPath
        {
            get { return UserProfileFolderPath + VersionFolderName; }
        }

        #endregion

        public ApplicationState State { get; set; }

        /// <summary>
        /// Dispatcher of the UI thread: the thread that loaded the manifest, unless the host that runs the UI loop sets it.
        /// </summary>
        public Dispatcher UiDispatcher { get; set; }

        public WindowEnumerator WindowEnumerator { get; private set; }

        /// <summary>
        /// Optional application entry point (an <see cref="IApplicationRunner"/>).
        /// </summary>
        public EntryPoint EntryPoint { get; internal set; }

        internal List<Package> Packages
        {
            get { return mPackages; }
        }

        /// <summary>
        /// Text repository definition file, relative to <see cref="ManifestBase.BasePath"/>.
        /// </summary>
        internal string TextRepositoryDefinition { get; set; }

        /// <summary>
        /// False for framework assemblies, which reflection scans skip.
        /// </summary>
        public bool IsValidSearchAssembly(Assembly aAssembly)
        {
            if (aAssembly.IsDynamic || aAssembly.GlobalAssemblyCache)
                return false;

            string lName = aAssembly.GetName().Name;
            return !sSystemAssemblyPrefixes.Any(p => lName.StartsWith(p, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The assemblies of all packages.
        /// </summary>
        public List<PackageAssembly> GetModuleList()
        {
            return mPackages.SelectMany(p => p.Assemblies).ToList();
        }

        #region Packages

        /// <summary>
        /// Links each package to the packages it depends on and orders them by loading group and dependencies.
        /// </summary>
        public void ResolvePackageDependencies()
        {
            foreach (Package lPackage in mPackages)
            {
                lPackage.RequiredItems.Clear();
                foreach (PackageDependency lDependency in lPackage.Dependencies.OfType<PackageDependency>())
                {
                    Package lRequired = mPackages.Find(p => string.Equals(p.Name, lDependency.Name, StringComparison.OrdinalIgnoreCase));
                    if (lRequired == null || lRequired.LoadingGroup > lPackage.LoadingGroup)
                        throw new ManifestException("Elravo.Bootstrap.PackageDependencyMissing", lPackage.Name, lDependency.Name);

                    lPackage.RequiredItems.Add(lRequired);
                }
            }

            mPackages = DependencyItem<Package>.SortByDependencies(mPackages.OrderBy(p => p.LoadingGroup));
        }

        /// <summary>
        /// Marks optional packages with unmet system dependencies as not loadable; fails for mandatory ones.
        /// </summary>
        public void CheckSystemDependencies()
        {
            foreach (Package lPackage in mPackages)
            {
                if (lPackage.CanLoad())
                    continue;

                if (lPackage.Use == PackageUsage.Mandatory)
                    throw new ManifestException("Elravo.Bootstrap.SystemDependencyMissing", lPackage.DisplayName);

                Logger.Warning("Package '{0}' skipped: its system dependencies are not met", lPackage.Name);
            }
        }

        public void LoadPackages(PackageLoadingGroup aGroup)
        {
            foreach (Package lPackage in mPackages.Where(p => p.LoadingGroup == aGroup))
                lPackage.LoadPackage();
        }

        /// <summary>
        /// Unloads the packages of a group in reverse order; with <paramref name="aIgnoreErrors"/> a failing package is logged and skipped.
        /// </summary>
        public void UnloadPackages(PackageLoadingGroup aGroup, bool aIgnoreErrors)
        {
            for (int lIndex = mPackages.Count - 1; lIndex >= 0; lIndex--)
            {
                Package lPackage = mPackages[lIndex];
                if (lPackage.LoadingGroup != aGroup || !lPackage.Loaded)
                    continue;

                try
                {
                    lPackage.UnloadPackage();
                }
                catch (Exception lEx) when (aIgnoreErrors)
                {
                    Logger.DumpException(lEx, "Failed to unload package '{0}'", lPackage.Name);
                }

                foreach (NativeModule lModule in lPackage.NativeModules)
                {
                    NativeModule lKnown;
                    if (NativeModules.TryGetValue(lModule.Name, out lKnown) && lKnown == lModule)
                        NativeModules.Remove(lModule.Name);
                }
            }
        }

        #endregion

        #region Texts

        /// <summary>
        /// Reads the text repository definition and the text packages of priority 0 or less (the start-up texts).
        /// </summary>
        public void LoadTextRepository()
        {
            if (string.IsNullOrEmpty(TextRepositoryDefinition))
                return;

            mTextReader = new QmlTextRepositoryReader(TextRepository, FileUtils.MakeFullFilename(TextRepositoryDefinition, BasePath));
            mTextReader.ParseDefinition();
            mTextReader.ReadPackages(0);
        }

        /// <summary>
        /// Reads the remaining text packages.
        /// </summary>
        public void LoadTextRepositoryPackages()
        {
            if (mTextReader != null)
                mTextReader.ReadPackages(int.MaxValue);
        }

        #endregion
    }
}
