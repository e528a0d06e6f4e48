namespace ElbeRix.Flow.Client.Presenter.Home;

/// <summary>
/// Write side of the home navigation; T is the result of each call.
/// </summary>
public interface IHomeNavControllerMutator<T>
{
    Task<T> StartWorkflow(Guid workflowId, IDictionary<string, string> parameters);
}
