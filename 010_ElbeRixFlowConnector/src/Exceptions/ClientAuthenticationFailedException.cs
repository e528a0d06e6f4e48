namespace ElbeRix.Flow.Connector.Exceptions
{
    /// <summary>
    /// The service refused the client's credentials (HTTP 401 with an OAuth2 token): the user has to
    /// log in to the connector again.
    /// </summary>
    public class ClientAuthenticationFailedException : Exception
    {
        public string ConnectorName { get; set; }

        public override string Message => $"Authentication against connector '{ConnectorName}' failed.";
    }
}
