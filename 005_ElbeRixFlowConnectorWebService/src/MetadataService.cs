/*
 * Exposes the generic connector metadata service, bound to WebServiceConnector.
 */
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.WebService
{
    public class MetadataService : ApiConnectorMetadataService<WebServiceConnector>
    {
    }
}
