namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Workflows
{
    /// <summary>
    /// Body the session service takes to start executions, e.g. the workflows whose headers are asked for.
    /// </summary>
    public class InitExecutionBody<T>
    {
        public InitExecutionBody(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }
}
