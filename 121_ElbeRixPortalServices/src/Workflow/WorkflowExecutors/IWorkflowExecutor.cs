namespace ElbeRix.Portal.Services.Workflow.WorkflowExecutors
{
    /// <summary>
    /// T is covariant output and TC contravariant input, so an executor can be used where a more
    /// general result or more specific execution DTO is expected.
    /// </summary>
    public interface IWorkflowExecutor<out T,in TC>
    {
        /// <summary>
        /// Executes a workflow with the specified parameters
        /// </summary>
        /// <param name="workflowExecutionDto">The parameters required to execute the workflow</param>
        T Execute(TC workflowExecutionDto);

        /// <summary>
        /// Determines if a workflow should be execute based on the executor specified with the given workflow execution provided.
        /// </summary>
        /// <param name="workflowExecutionDto"></param>
        /// <returns></returns>
        bool ShouldExecute(TC workflowExecutionDto);


    }
}
