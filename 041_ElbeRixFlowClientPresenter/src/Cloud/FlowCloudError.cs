/*
 * Immutable error value that carries a single message string, set once in the constructor.
 */
namespace ElbeRix.Flow.Client.Presenter.Cloud
{
    public class FlowCloudError
    {
        public FlowCloudError(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
