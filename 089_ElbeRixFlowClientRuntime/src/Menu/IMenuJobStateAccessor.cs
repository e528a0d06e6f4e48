/*
 * Answers menu queries about running workflows and about executions, found by handover identity or
 * by workflow id plus seed key; the running checks also output the execution id.
 */
using System;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
    public interface IMenuJobStateAccessor
    {
        bool IsWorkflowRunning(Guid workflowId);
        bool IsExecutionRunning(Guid handoverIdentity, out Guid executionid);
        bool IsExecutionCompleted(Guid handoverIdentity);

        bool IsExecutionRunning(Guid workflowId, string seedKey, out Guid executionid);
        bool IsExecutionCompleted(Guid workflowId, string seedKey);
    }
}
