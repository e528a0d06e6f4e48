/*
 * Serves the portal's application settings by merging two sources: the ForceLogin flag comes from
 * the Flow server's configuration endpoint, while EnableSSO comes from the locally injected
 * settings.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Dto.ApplicationSettings;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.ApplicationSettings;

[Route("api/applicationSettings")]
public class ApplicationSettingsController : ControllerBase
{
    private readonly ISettings _settings;
    private readonly IFlowServerRestClient _flowServerRestClient;

    public ApplicationSettingsController(ISettings settings, IFlowServerRestClient flowServerRestClient)
    {
        _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        _flowServerRestClient = flowServerRestClient ?? throw new ArgumentNullException(nameof(flowServerRestClient));
    }

    [HttpGet]
    public async Task<ApplicationSettingsDto> Get()
    {
        var applicationSettings = await _flowServerRestClient.ExecuteGetAsync<ApplicationSettingsDto>("Configuration/GetServerConfiguration");
        // A fresh DTO is built, so only ForceLogin is taken from the server response and any other
        // fields it carried are dropped.
        return new ApplicationSettingsDto
        {
            ForceLogin = applicationSettings.ForceLogin,
            EnableSSO = _settings.EnableSso
        };
    }
}
