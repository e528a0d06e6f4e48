/*
 * Binds ApiConnectorMetadataService to RestConnector and adds no members, so all its behavior
 * comes from that base class.
 */
namespace ElbeRix.Flow.Connector.Rest
{
    using ElbeRix.Flow.ApiConnector;

    public class MetadataService : ApiConnectorMetadataService<RestConnector>
    {
    }
}
