namespace Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations
{
    /// <summary>
    /// Client for the Portal2 session service; replies carry no envelope.
    /// </summary>
    public interface ISessionServiceRestClient : INcRestClient
    {
    }
}
