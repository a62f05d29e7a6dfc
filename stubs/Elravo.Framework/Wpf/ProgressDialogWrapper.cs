// Plain stand-in for the maker's WPF progress dialogs: runs the work on the calling thread (no UI thread runs headless) and logs the progress.
using System;
using System.ComponentModel;
using ZalreZo.Manifests;

namespace Elravo.Wpf.Framework.Dialogs
{
    public static class ProgressDialogWrapper
    {
        /// <summary>Runs aWork with a progress worker; nothing cancels it headless.</summary>
        public static void DoWithProgressBarDialog(string aCaptionLid, string aTextLid, Action<ProgressWorker> aWork, int aSteps, bool aCancellable)
        {
            ApplicationManifest.GetLogger().Info("Progress '{0}' ({1} steps)", aCaptionLid, aSteps);
            aWork(new ProgressWorker(aCaptionLid));
        }

        /// <summary>Runs aWorker, then aCompleted with its error (if any).</summary>
        public static void DoWithProgressDialogAsync(string aTitleLid, string aInfoLid, Action<object> aWorker, Action<RunWorkerCompletedEventArgs> aCompleted)
        {
            Exception error = null;
            try
            {
                aWorker(null);
            }
            catch (Exception e)
            {
                error = e;
                ApplicationManifest.GetLogger().DumpException(e, "Progress '{0}' failed", aTitleLid);
            }
            aCompleted?.Invoke(new RunWorkerCompletedEventArgs(null, error, false));
        }
    }

    public class ProgressWorker
    {
        public ProgressWorker(string aCaption)
        {
            ProgressRoot = new ProgressNode(aCaption);
        }

        public ProgressNode ProgressRoot { get; private set; }
    }

    public class ProgressNode
    {
        private readonly string mCaption;

        public ProgressNode(string aCaption)
        {
            mCaption = aCaption;
        }

        public int MaxProgress { get; private set; }
        public double Progress { get; private set; }

        public void SetMaxProgress(int aMax)
        {
            MaxProgress = aMax;
        }

        public void SetProgress(double aProgress)
        {
            Progress = aProgress;
            ApplicationManifest.GetLogger().Trace("Progress '{0}': {1}/{2}", mCaption, aProgress, MaxProgress);
        }
    }
}
