// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using ZalreZo;
using ZalreZo.Logger;

namespace Elravo.ServiceApi
{
    /// <summary>Runs the workers of a service, as a Windows service or (switch -con) in the console.</summary>
    public abstract class ServiceProgram
    {
        private readonly Logger mLogger;
        private readonly ManualResetEvent mStopEvent = new ManualResetEvent(false);

        protected ServiceProgram(Logger aLogger)
        {
            mLogger = aLogger;
            Manager = new WorkerManager(aLogger);
        }

        protected WorkerManager Manager { get; private set; }

        /// <summary>Called before the workers are added and started.</summary>
        protected virtual void BeforeServiceStartup()
        {
            mLogger.Info("Starting service {0}", GetType().Name);
        }

        /// <summary>Adds the workers to Manager.</summary>
        protected abstract void AddDefaultWorkerSet();

        /// <summary>Runs the service and returns when it has stopped.</summary>
        public void Run()
        {
            if (!CommandLineParams.HasSwitch("con"))
            {
                mLogger.Info("Handing on to the service control manager");
                ServiceBase.Run(new Host(this));
                return;
            }
            Console.CancelKeyPress += OnCancelKeyPress;
            WatchTermSignal();
            new Thread(WatchInput) { Name = "InputWatch", IsBackground = true }.Start();
            StartWorkers();
            mLogger.Info("Running in the console; stop with Ctrl+C, SIGTERM or end of input");
            mStopEvent.WaitOne();
            Manager.StopAll();
            Console.CancelKeyPress -= OnCancelKeyPress;
            mLogger.Info("Service stopped");
        }

        private void StartWorkers()
        {
            BeforeServiceStartup();
            AddDefaultWorkerSet();
            Manager.StartAll();
        }

        private void RequestStop(string aReason)
        {
            mLogger.Info("Stop requested: {0}", aReason);
            mStopEvent.Set();
        }

        private void OnCancelKeyPress(object aSender, ConsoleCancelEventArgs aArgs)
        {
            aArgs.Cancel = true;
            RequestStop("Ctrl+C");
        }

        private void WatchInput()
        {
            try
            {
                while (Console.In.ReadLine() != null)
                {
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                mLogger.Warning("Standard input cannot be read: {0}", ex.Message);
                return;
            }
            RequestStop("end of standard input");
        }

        /// <summary>Under Mono, watches SIGTERM through Mono.Unix.UnixSignal (loaded by reflection).</summary>
        private void WatchTermSignal()
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                return;
            }
            WaitHandle signal;
            try
            {
                Assembly posix = Assembly.Load("Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
                object signum = Enum.Parse(posix.GetType("Mono.Unix.Native.Signum", true), "SIGTERM");
                signal = (WaitHandle)Activator.CreateInstance(posix.GetType("Mono.Unix.UnixSignal", true), signum);
            }
            catch (Exception ex)
            {
                mLogger.Warning("SIGTERM cannot be watched: {0}", ex.Message);
                return;
            }
            new Thread(() =>
            {
                while (!mStopEvent.WaitOne(0))
                {
                    if (signal.WaitOne(500, false))
                    {
                        RequestStop("SIGTERM");
                    }
                }
                signal.Close();
            }) { Name = "SignalWatch", IsBackground = true }.Start();
        }

        private class Host : ServiceBase
        {
            private readonly ServiceProgram mProgram;

            public Host(ServiceProgram aProgram)
            {
                mProgram = aProgram;
                ServiceName = Assembly.GetEntryAssembly()?.GetName().Name ?? aProgram.GetType().Name;
            }

            protected override void OnStart(string[] aArgs)
            {
                mProgram.StartWorkers();
            }

            protected override void OnStop()
            {
                mProgram.Manager.StopAll();
            }
        }
    }
}
