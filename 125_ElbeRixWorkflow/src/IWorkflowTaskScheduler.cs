using System;
using System.Threading.Tasks;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow
{
    /// <summary>
    /// Runs the tasks a workflow hands off (machine steps) and gives their results back by task
    /// guid; online and offline hosts schedule them differently.
    /// </summary>
    public interface IWorkflowTaskScheduler
    {
        /// <summary>
        /// Hands a task to whoever runs it and returns the future its result resolves through.
        /// </summary>
        Task<TrinketProxy> BeginAsync(WorkflowTask workflowTask);

        /// <summary>
        /// Waits for the task to finish and returns its result.
        /// </summary>
        Task<Trinket> EndAsync(Guid workflowTaskGuid);

        Task WaitAsync(Guid workflowTaskGuid);

        Task CancelAsync(Guid workflowTaskGuid);

        /// <summary>
        /// Stores a result for a task of the execution, so that a future for that task guid
        /// resolves to it.
        /// </summary>
        Task SaveTaskResult(Guid executionGuid, Guid workflowTaskGuid, Trinket trinket);
    }
}
