namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// The data contract namespace of the current REST connector project version.
    /// </summary>
    public static class ConfigurationVersion
    {
        public const string Namespace = RestConnector.CurrentRestConnectorNamespace;
    }
}
