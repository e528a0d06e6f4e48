/*
 * Contract for listing database connectors for a session in base or extended form, finding one
 * connector by name, and deriving connection parameters from a connector DTO.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services.Connector
{
    public interface IConnectorService
    {
        IList<ConnectorBaseDto> GetDatabaseFlowConnectors(Guid sittingKey, IWebSession webSession);

        IList<ConnectorDto> GetExtendedDatabaseFlowConnectors(Guid sittingKey, IWebSession webSession);

        ConnectorDto GetDatabaseConnectorByName(Guid sittingKey, string connectorName, IWebSession webSession);

        DatabaseConnectionParameters GetDatabaseConnectionParameters(ConnectorDto connectorDto);
    }
}
