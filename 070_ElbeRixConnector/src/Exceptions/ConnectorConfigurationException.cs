namespace ElbeRix.Connector.Exceptions
{
    /// <summary>
    /// Thrown when a Connector's configuration is invalid.
    /// </summary>
    public class ConnectorConfigurationException : ConnectorException
    {
        /// <summary>
        /// No inner exception and no failure data are carried.
        /// </summary>
        public ConnectorConfigurationException(string text) : base(
                                text,
                                null,
                                null)
        {
        }
    }
}
