/*
 * Declares an asynchronous fetch of database connector DTOs for a sitting key, a user name and a
 * language code.
 */
using Elberix.Flow.Client.Portal2.Dto.Connector;

namespace Elberix.Flow.Client.Portal2.Services.Connectors
{
    public interface IConnectorService
    {
        Task<List<ConnectorBaseDto>> GetDatabaseConnectors(Guid sittingKey, string userName, string languageCode);
    }
}
