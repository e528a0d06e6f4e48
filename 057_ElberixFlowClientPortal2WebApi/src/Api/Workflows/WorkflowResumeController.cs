/*
 * Forwards a workflow resume request to the session service and returns the execution state it
 * reports. The GET handler builds a header list from the caller's session values held by the base
 * controller: sitting key, user name, session key, language and device id. It then issues a GET to
 * the session service's resume path, with the execution identity placed in that path.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto.Inbox;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Workflows;

[Route("api/resume")]
public class WorkflowResumeController : BaseController
{
    private readonly ISessionServiceRestClient sessionServiceRestClient;

    public WorkflowResumeController(
        IHeaders headers,
        IHeadersReader headersReader,
        ISessionServiceRestClient sessionServiceRestClient
    ) : base(headers, headersReader)
    {
        this.sessionServiceRestClient = sessionServiceRestClient ?? throw new ArgumentNullException(nameof(sessionServiceRestClient));
    }

    /// <summary>
    /// Resume a workflow
    /// </summary>
    /// <param name="executionIdentity">The execution identity.</param>
    /// <returns>Context</returns>
    [HttpGet("{executionIdentity}")]
    public async Task<WebExecutionStateDto> Get(string executionIdentity)
    {
        var headers = NcHeaderList.New()
            .SittingKey(SittingKey.ToString())
            .SessionServiceUserName(UserName)
            .SessionKey(SessionKey.ToString())
            .SessionServiceLanguage(Language)
            .DeviceId(DeviceId);

        // The identity is inserted into the path exactly as received, with no check on its form.
        return await sessionServiceRestClient.ExecuteGetAsync<WebExecutionStateDto>(
            $"/api/resume/{executionIdentity}",
            headers: headers
        );
    }
}
