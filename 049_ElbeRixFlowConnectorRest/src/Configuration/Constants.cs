/*
 * Exposes the REST connector configuration namespace under a second constant name.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    public static class Constants
    {
        public const string RestConnectorConfigurationNameSpace = ConfigurationVersion.Namespace;
    }
}
