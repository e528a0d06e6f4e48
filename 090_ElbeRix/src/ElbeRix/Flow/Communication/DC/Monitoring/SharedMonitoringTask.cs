/*
 * Monitoring row for one task: the Guid identities of the handover, workflow and process, display
 * fields kept as strings (including all timing values), and an execution status.
 * UNASSIGNED_IDENTITY holds the fixed text "unassigned" shared by users of this type.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Monitoring
{
    public class SharedMonitoringTask
    {
        public const string UNASSIGNED_IDENTITY = "unassigned";

        public Guid HandoverIdentity { get; set; }
        public Guid WorkflowIdentity { get; set; }
        public Guid ProcessIdentity { get; set; }
        public string BackgroundColor { get; set; }

        public string TaskName { get; set; }
        public string Assignee { get; set; }
        public string Application { get; set; }
        public string CalculatedProcessIdentity { get; set; }
        public string WaitingTime { get; set; }
        public string Created { get; set; }
        public string WorkStarted { get; set; }
        public string RunTime { get; set; }
        public string WorkFinished { get; set; }
        public SharedExecutionStatus Status { get; set; }
    }
}
