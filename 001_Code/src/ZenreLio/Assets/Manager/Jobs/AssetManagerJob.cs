/*
 * Base for queued asset jobs owned by a WorkerPartitionBucket. A subclass implements Execute and
 * may override the virtual hooks, whose defaults make a job synchronous, not interruptible, not
 * retryable and required to complete. The queue methods delegate to the bucket.
 */
namespace ZenreLio.Assets.Manager.Jobs
{
    using ZenreLio.Assets.Manager.Data;

    public abstract class AssetManagerJob
    {
        public WorkerPartitionBucket Bucket { get; internal set; }
        public JobPriority Priority { get; private set; }
        public ulong AssetId { get; private set; }
        public bool HasError { get; protected set; }
        public bool HasFinished { get; protected set; }
        public virtual bool IsInterruptible { get { return false; } }
        public virtual bool IsAsync { get { return false; } }
        public virtual bool CompleteRequired { get { return true; } }

        protected AssetManagerJob(WorkerPartitionBucket aOwner, ulong aAssetId, JobPriority aPriority = JobPriority.Normal)
        {
            Bucket = aOwner;
            AssetId = aAssetId;
            Priority = aPriority;

            HasError = false;
            HasFinished = false;
        }

        /// <summary>
        /// The bucket is told first, then the subclass may queue follow-up jobs.
        /// </summary>
        public void Done()
        {
            Bucket.Done(this);
            AddFollowUpJob();
        }

        public void MoveToEnd()
        {
            Bucket.MoveToEnd(this);
        }

        public void MoveToFront()
        {
            Bucket.MoveToFront(this);
        }

        /// <summary>
        /// The local priority changes only when the bucket accepts the change, keeping both in
        /// agreement.
        /// </summary>
        public void SetPriority(JobPriority aPriority)
        {
            if (Bucket.SetPriority(this, aPriority))
            {
                Priority = aPriority;
            }
        }

        public virtual bool CanExecute()
        {
            return true;
        }

        public virtual bool CanRetry()
        {
            return false;
        }

        public virtual void AddFollowUpJob()
        {
        }

        public virtual void Interrupt()
        {
        }

        public abstract bool Execute();
    }
}
