using ZalreZo.Manifests;

namespace ZalreZo.Bootstrapping
{
    /// <summary>
    /// Start-up progress display. A service has no window: the texts go to the application log.
    /// </summary>
    public static class SplashScreen
    {
        private static string sText;

        /// <summary>
        /// Only a change of text is logged, so callers may report the same step repeatedly.
        /// </summary>
        public static void UpdateSplash(string aText)
        {
            if (aText == sText)
                return;

            sText = aText;
            ApplicationManifest.GetLogger().Info("Splash: {0}", aText);
        }

        public static void HideSplash()
        {
            if (sText != null)
                ApplicationManifest.GetLogger().Debug("Splash hidden at '{0}'", sText);
        }

        /// <summary>
        /// Clearing the text lets a later UpdateSplash log the same text again.
        /// </summary>
        public static void DestroySplash()
        {
            HideSplash();
            sText = null;
        }
    }
}
