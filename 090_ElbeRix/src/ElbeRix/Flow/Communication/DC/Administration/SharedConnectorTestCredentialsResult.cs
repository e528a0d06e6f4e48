/*
 * Carries the outcome of a connector credential test: a success flag, a message and a result type.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorTestCredentialsResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public SharedConnectorTestResultType ResultType { get; set; }
    }
}
