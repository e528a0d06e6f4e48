namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows
{
    /// <summary>
    /// Body the session service takes to cancel an execution, e.g. its job identity.
    /// </summary>
    public class CancelExecutionBody<T>
    {
        public CancelExecutionBody(T data)
        {
            JobIdentity = data;
        }

        public T JobIdentity { get; }
    }
}
