/*
 * Two concrete resumable entries. One wraps a handed-over execution identified by its handover
 * Guid; the other wraps an execution seed identified by its key within the workflow identity.
 * Running, consumed and job-id properties query the job state accessor on every read, so they
 * report current state rather than a snapshot taken at construction.
 */
namespace ElbeRix.Flow.Client.Runtime.Menu
{
    using System;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Framework.Util;

    internal class ResumableHandedOverWorkflow : ResumableWorkflow
    {
        public ResumableHandedOverWorkflow(ExecutionInfo executionInfo, ResumableWorkflowAttributes attributes, IMenuJobStateAccessor jobStateAccessor) : base(attributes, jobStateAccessor)
        {
            ExecutionInfo = executionInfo;
        }

        internal ExecutionInfo ExecutionInfo { get; }

        public override SharedWorkflowHeader WorkflowHeader => ExecutionInfo.Shared.WorkflowHeader;

        /// <summary>
        /// The handover Guid rendered as a string. OmnivoreInbox uses it as the collection key.
        /// </summary>
        public override string Identifier => ExecutionInfo.HandoverIdentity.ToString();

        public override ResumableWorkflowType Type => ResumableWorkflowType.HandedOver;

        public Guid HandoverIdentity => ExecutionInfo.HandoverIdentity;

        public string LastUserFullName => ExecutionInfo.Shared.LastUserFullName;

        public override bool IsRunning => JobStateAccessor.IsExecutionRunning(this.HandoverIdentity, out _);

        public override bool IsConsumed => JobStateAccessor.IsExecutionCompleted(this.HandoverIdentity);

        /// <summary>
        /// Queries running state again on each read. It carries the job id only while the execution
        /// is running, otherwise none.
        /// </summary>
        public override IMaybe<Guid> JobId => JobStateAccessor.IsExecutionRunning(this.HandoverIdentity, out var jobId) ? jobId.ToSome() : Actually.No<Guid>();
    }

    public class ResumableSeedWorkflow : ResumableWorkflow
    {
        private readonly ExecutionSeed seed;

        public ResumableSeedWorkflow(ExecutionSeed seed, ResumableWorkflowAttributes attributes, IMenuJobStateAccessor jobStateAccessor) : base(attributes, jobStateAccessor)
        {
            this.seed = seed;
        }

        internal ExecutionSeed ExecutionSeed => this.seed;

        public override SharedWorkflowHeader WorkflowHeader => seed.WorkflowHeader;

        public override ResumableWorkflowType Type => ResumableWorkflowType.Seed;

        /// <summary>
        /// The identifier is the seed key alone. The state queries below pass the workflow identity
        /// together with the key.
        /// </summary>
        public override string Identifier => this.Key;

        public string Key => this.seed.Key;

        public Guid WorkflowIdentity => this.WorkflowHeader.Identity;

        /// <summary>
        /// Seed job state is looked up by workflow identity plus seed key, since a seed has no
        /// handover identity.
        /// </summary>
        public override bool IsRunning => JobStateAccessor.IsExecutionRunning(this.seed.WorkflowHeader.Identity, this.Key, out _);

        public override bool IsConsumed => JobStateAccessor.IsExecutionCompleted(this.seed.WorkflowHeader.Identity, this.Key);

        public override IMaybe<Guid> JobId => JobStateAccessor.IsExecutionRunning(this.seed.WorkflowHeader.Identity, this.Key, out var jobId) ? jobId.ToSome() : Actually.No<Guid>();
    }
}
