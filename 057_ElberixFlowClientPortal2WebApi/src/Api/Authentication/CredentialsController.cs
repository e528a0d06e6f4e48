/*
 * Looks up external credentials for a named user by forwarding the request to the session service.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Authentication;

[Route("api/credentials")]
public class CredentialsController : ControllerBase
{
    private readonly ISessionServiceRestClient _restClient;

    public CredentialsController(
        ISessionServiceRestClient restClient
    )
    {
        _restClient = restClient ?? throw new ArgumentNullException(nameof(restClient));
    }

    [HttpGet("users/{user}")]
    public async Task<ExternalCredentialsCollection> Get(string user)
    {
        var obj = new { User = user };
        // The incoming GET is relayed as a POST, with the user name wrapped in an anonymous object
        // and sent as the request body rather than in the path.
        return await _restClient.ExecuteAsync<ExternalCredentialsCollection>(RestSharp.Method.Post, "api/credentials", null, null, obj);
    }
}
