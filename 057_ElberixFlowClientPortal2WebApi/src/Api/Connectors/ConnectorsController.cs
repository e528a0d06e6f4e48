/*
 * Returns the database connectors available to the current caller; the NcAuthorize filter guards
 * the whole controller, and the work is delegated to the connector service.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto.Connector;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Connectors;

[Route("api/connectors")]
[NcAuthorize]
public class ConnectorsController : BaseController
{
    private readonly IConnectorService _connectorService;

    public ConnectorsController(IHeaders headers, IConnectorService connectorService, IHeadersReader headersReader) : base(headers, headersReader)
    {
        _connectorService = connectorService ?? throw new ArgumentNullException(nameof(connectorService));
    }
    
    [HttpGet]
    public async Task<IList<ConnectorBaseDto>> Get()
    {
        // The sitting key, user name and language come from properties inherited from
        // BaseController.
        return await _connectorService.GetDatabaseConnectors(SittingKey, UserName, Language);
    }
}
