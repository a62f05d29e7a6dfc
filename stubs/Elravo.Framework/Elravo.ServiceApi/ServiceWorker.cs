// Replacement of the maker's framework, written from this project's callers (the worker base of ServiceProgram).
using System;
using System.Threading;
using ZalreZo.Logger;

namespace Elravo.ServiceApi
{
    /// <summary>A worker of a service: runs DoWork on its own thread until it is stopped.</summary>
    public abstract class ServiceWorker
    {
        private readonly ManualResetEvent mStopEvent = new ManualResetEvent(false);
        private Thread mThread;

        public string Name { get; private set; }

        protected Logger Logger { get; private set; }

        /// <summary>Set when the worker is asked to stop.</summary>
        protected WaitHandle StopEvent
        {
            get { return mStopEvent; }
        }

        /// <summary>Starts DoWork on a new thread named aName.</summary>
        public void Start(Logger aLogger, string aName)
        {
            Logger = aLogger;
            Name = aName;
            mStopEvent.Reset();
            mThread = new Thread(ThreadMain) { Name = aName, IsBackground = true };
            mThread.Start();
        }

        /// <summary>Asks the worker to stop and waits until its thread has ended.</summary>
        public void Stop()
        {
            mStopEvent.Set();
            mThread?.Join();
            mThread = null;
        }

        /// <summary>The work; returns soon after StopEvent is set.</summary>
        protected abstract void DoWork();

        private void ThreadMain()
        {
            try
            {
                DoWork();
            }
            catch (Exception ex)
            {
                Logger.DumpException(ex, "Worker {0} failed", Name);
            }
        }
    }
}
