/*
 * Exposes a read-only RestConnectorConfiguration to whatever holds it.
 */
namespace ElbeRix.Flow.Connector.Rest.M3.Configuration
{
    public interface IConfigurationContainer
    {
        RestConnectorConfiguration ConnectorConfiguration { get; }
    }
}
