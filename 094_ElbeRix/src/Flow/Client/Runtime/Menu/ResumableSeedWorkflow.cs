/*
 * Wraps an execution seed as a resumable inbox entry. The workflow header and the key both come
 * from the seed, and the key also serves as the entry's identifier. Taking the job and checking
 * whether it runs are handed to the runtime session, keyed by the pair of workflow identity and
 * seed key. The consumed check passes the whole seed to the session. Apart from the seed, the
 * class keeps no state of its own.
 */
namespace ElbeRix.Flow.Client.Runtime.Menu
{
    internal class ResumableSeedWorkflow : ResumableWorkflow
    {
        private readonly ExecutionSeed seed;

        public ResumableSeedWorkflow(ExecutionSeed seed, string title, string description, bool starred, bool important, System.DateTime timestamp, RuntimeSession session)
            : base(title, description, starred, important, timestamp, session)
        {
            this.seed = seed;
        }

        internal ExecutionSeed ExecutionSeed
        {
            get { return this.seed; }
        }

        public override ElbeRix.Flow.Communication.DC.SharedWorkflowHeader WorkflowHeader
        {
            get { return this.seed.WorkflowHeader; }
        }

        public override ResumableWorkflowType Type
        {
            get { return ResumableWorkflowType.Seed; }
        }

        public override string Identifier
        {
            get { return this.Key; }
        }

        public string Key
        {
            get { return this.seed.Key; }
        }

        public System.Guid WorkflowIdentity
        {
            get { return this.WorkflowHeader.Identity; }
        }

        public override Job Take()
        {
            return this.Session.TakeOrResumeSeededJob(this.WorkflowHeader.Identity, this.Key);
        }

        public override bool IsRunning
        {
            get { return this.Session.HasRunningSeededJob(this.seed.WorkflowHeader.Identity, this.Key); }
        }

        public override bool IsConsumed
        {
            get { return this.Session.IsConsumed(this.seed); }
        }
    }
}
