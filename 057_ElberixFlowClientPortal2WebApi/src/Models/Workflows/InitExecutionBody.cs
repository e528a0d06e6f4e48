namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows
{
    /// <summary>
    /// Body the session service takes for the headers of the listed workflows (058's GetWorkflowHeaders binds WorkflowIds).
    /// </summary>
    public class InitExecutionBody<T>
    {
        public InitExecutionBody(T data)
        {
            WorkflowIds = data;
        }

        public T WorkflowIds { get; }
    }
}
