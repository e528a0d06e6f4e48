/*
 * Lists the database connectors available to a user and reduces each one to a name and a type
 * description. The user name and language code go as request parameters, and the sitting key and
 * shared SSO secret go as headers, to the "PortalConnectorsGetDatabaseConnectors" GET endpoint.
 */
namespace Elberix.Flow.Client.Portal2.Services.Connectors;

using Elberix.Flow.Client.Portal2.Dto.Connector;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public class ConnectorService : IConnectorService
{
  private readonly ISettings settings;
  private readonly IFlowServerRestClient flowServerRestClient;

  public ConnectorService(ISettings settings, IFlowServerRestClient flowServerRestClient)
  {
    this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
    this.flowServerRestClient = flowServerRestClient ?? throw new ArgumentNullException(nameof(flowServerRestClient));
  }

  public async Task<List<ConnectorBaseDto>> GetDatabaseConnectors(Guid sittingKey, string userName, string languageCode)
  {
    var parameterList = NcParameterList.New()
      .UserName(userName)
      .LanguageCode(languageCode);

    var headerList = NcHeaderList.New()
      .SittingKey(sittingKey.ToString())
      .SecretToken(settings.SsoCommonSecret);

    var connectorsResult = await flowServerRestClient.ExecuteGetAsync<IEnumerable<ConnectorDto>>("PortalConnectorsGetDatabaseConnectors", parameterList, headerList);

    // Only Name and a Type derived from the connector's "serverType" configuration entry are kept;
    // the rest of each ConnectorDto is dropped. ToList materialises the projection before
    // returning.
    return connectorsResult.Select(connectorDto => new ConnectorBaseDto
    {
      Name = connectorDto.Name,
      Type = connectorDto.SetDatabaseTypeDescription(connectorDto.Configuration["serverType"])
    }).ToList();
  }
}
