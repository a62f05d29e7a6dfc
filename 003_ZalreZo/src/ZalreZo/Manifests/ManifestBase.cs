using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalreZo.Localization;
using ZalreZo.Manifests.Data;

namespace ZalreZo.Manifests
{
    /// <summary>
    /// Common state of a manifest: texts, logger, base folder and the loaded native modules.
    /// </summary>
    public abstract class ManifestBase
    {
        private readonly Dictionary<string, NativeModule> mNativeModules = new Dictionary<string, NativeModule>(StringComparer.OrdinalIgnoreCase);
        private ILogger mLogger;

        public virtual ApplicationTextRepository TextRepository { get; protected set; }

        /// <summary>
        /// Logger of the manifest; the application logger until one is set.
        /// </summary>
        public ILogger Logger
        {
            get { return mLogger ?? ZalreZo.Logger.Logger.AppLogger; }
            set { mLogger = value; }
        }

        /// <summary>
        /// Native modules loaded by the packages, by name.
        /// </summary>
        public Dictionary<string, NativeModule> NativeModules
        {
            get { return mNativeModules; }
        }

        /// <summary>
        /// Folder of the manifest file; relative file names in the manifest start here.
        /// </summary>
        public string BasePath { get; set; }

        public bool IsInteractive { get; set; }

        /// <summary>
        /// Logs and shows the localized text <paramref name="aKey"/> (or <paramref name="aDefault"/>) and ends the process.
        /// </summary>
        public void FatalExit(string aKey, string aDefault, params object[] aArgs)
        {
            aArgs = aArgs ?? new object[0];
            string lText = TextRepository != null && TextRepository[aKey, null] != null
                ? TextRepository.LocalizeString(aKey, aArgs)
                : string.Format(aDefault, aArgs);

            Logger.Fatal("{0} ({1})", lText, aKey);
            Console.Error.WriteLine(lText);

            if (IsInteractive && Environment.UserInteractive)
            {
                try
                {
                    MessageBox.Show(lText);
                }
                catch
                {
                }
            }

            Environment.Exit(1);
        }
    }
}
