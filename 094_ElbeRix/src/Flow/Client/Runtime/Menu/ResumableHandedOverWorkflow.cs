/*
 * Represents a menu entry for a handed-over job, backed by the execution info it was built from.
 * Its identifier, header and handover identity all come from that info. Take asks the session to
 * pick up or resume the job by handover identity. IsRunning and IsConsumed are asked of the
 * session on each read rather than stored, so Inbox.HasRunningWorkflow always reflects the
 * session's current state.
 */
using System;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Communication.DC.DataStructures;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
    internal class ResumableHandedOverWorkflow : ResumableWorkflow
    {
        private readonly ExecutionInfo executionInfo;

        public ResumableHandedOverWorkflow(ExecutionInfo executionInfo, string title, string description, bool starred, bool important, DateTime timestamp, RuntimeSession session)
            : base(title, description, starred, important, timestamp, session)
        {
            this.executionInfo = executionInfo;
        }

        internal ExecutionInfo ExecutionInfo
        {
            get{return executionInfo;}
        }

        public override SharedWorkflowHeader WorkflowHeader
        {
            get { return this.ExecutionInfo.Shared.WorkflowHeader;}
        }

        public override Job Take()
        {
            return Session.PickUpOrResumeHandedOverJob(this.ExecutionInfo.HandoverIdentity);
        }

        public override string Identifier
        {
            // The handover Guid as text, the same value Inbox uses to find and reuse this entry.
            get { return this.ExecutionInfo.HandoverIdentity.ToString(); }
        }

        public override ResumableWorkflowType Type
        {
            get { return ResumableWorkflowType.HandedOver;}
        }

        public Guid HandoverIdentity
        {
            get{ return this.ExecutionInfo.HandoverIdentity;}
        }

        public string LastUserFullName
        {
            get { return this.executionInfo.Shared.LastUserFullName; }
        }

        public override bool IsRunning
        {
            // Running means the session currently holds a picked-up job for this handover
            // identity.
            get { return Session.HasPickedUpJob(this.HandoverIdentity); }
        }

        public override bool IsConsumed
        {
            get { return Session.IsConsumed(this.ExecutionInfo); }

        }
    }
}
