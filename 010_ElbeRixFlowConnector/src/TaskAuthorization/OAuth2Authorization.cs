namespace ElbeRix.Flow.Connector.TaskAuthorization
{
    /// <summary>
    /// An OAuth2 access token supplied to a task; it is sent as a Bearer authorization.
    /// </summary>
    public class OAuth2Authorization : ITaskAuthorization
    {
        public string Token { get; set; }
    }
}
