/*
 * Fetches the OpenID configuration from the flow server with a GET to "GetOpenIdConfiguration".
 * Only the shared SSO secret is sent as a header, with no sitting key, so the call does not need a
 * user session. Both dependencies are required, and the constructor throws ArgumentNullException
 * if either is null.
 */
namespace Elberix.Flow.Client.Portal2.Services.Authentication.OpenId;

using Microsoft.AspNetCore.Http;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Server.Communication.Administration;
using System;
using System.Threading.Tasks;

public class OpenIdService : IOpenIdService
{
  private readonly ISettings settings;
  private readonly IFlowServerRestClient flowServerRestClient;

  public OpenIdService(ISettings settings, IFlowServerRestClient flowServerRestClient)
  {
    this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
    this.flowServerRestClient = flowServerRestClient ?? throw new ArgumentNullException(nameof(flowServerRestClient));
  }

  public async Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration()
  {
    var headerList = NcHeaderList.New()
      .SecretToken(settings.SsoCommonSecret);

    // Null is passed for parameters because the request carries none.
    return await flowServerRestClient.ExecuteGetAsync<SharedUltimateOpenIdConfiguration>("GetOpenIdConfiguration", null, headerList);
  }
}
