namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    /// <summary>
    /// Where a REST API key is sent.
    /// </summary>
    public enum ApiKeyLocation
    {
        Header,
        Query
    }
}
