namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// HTTP methods the connector supports; GET is 0 and so the default.
    /// </summary>
    public enum SupportedHttpMethod
    {
        GET = 0,
        POST = 1,
        PUT = 2,
        DELETE = 3,
        PATCH = 4,
        HEAD = 5
    }
}
