// Replacement of the maker's framework, written from this project's callers (the worker set of ServiceProgram).
using System;
using System.Collections.Generic;
using ZalreZo.Logger;

namespace Elravo.ServiceApi
{
    /// <summary>The workers of a service.</summary>
    public class WorkerManager
    {
        private readonly Logger mLogger;
        private readonly List<ServiceWorker> mWorkers = new List<ServiceWorker>();

        public WorkerManager(Logger aLogger)
        {
            mLogger = aLogger;
        }

        /// <summary>Adds aCount workers of aWorkerType (a ServiceWorker); a negative count adds one per processor.</summary>
        public void AddWorker(Type aWorkerType, int aCount)
        {
            if (!typeof(ServiceWorker).IsAssignableFrom(aWorkerType))
            {
                throw new ArgumentException(aWorkerType + " is no " + typeof(ServiceWorker).Name, nameof(aWorkerType));
            }
            int count = aCount < 0 ? Environment.ProcessorCount : aCount;
            for (int i = 0; i < count; i++)
            {
                mWorkers.Add((ServiceWorker)Activator.CreateInstance(aWorkerType));
            }
        }

        public void StartAll()
        {
            mLogger.Info("Starting {0} worker(s)", mWorkers.Count);
            for (int i = 0; i < mWorkers.Count; i++)
            {
                mWorkers[i].Start(mLogger, mWorkers[i].GetType().Name + "#" + (i + 1));
            }
        }

        /// <summary>Stops the workers in reverse order, waiting for each.</summary>
        public void StopAll()
        {
            mLogger.Info("Stopping {0} worker(s)", mWorkers.Count);
            for (int i = mWorkers.Count - 1; i >= 0; i--)
            {
                mWorkers[i].Stop();
            }
        }
    }
}
