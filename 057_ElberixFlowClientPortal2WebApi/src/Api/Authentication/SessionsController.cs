/*
 * Exposes login, logout and session endpoints that mostly relay to the session service, attaching
 * sitting key, user, session key, language and device id as headers. Most of those values come
 * from properties inherited from BaseController, while the password and OpenID login routes send
 * only the device id. A local session cache keyed by sitting key is evicted on logout and after
 * token updates. The Windows SSO route instead calls the Flow server directly and maps its
 * SharedSession into the same Session shape.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.Exceptions;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Services.Authentication;
using Elberix.Flow.Client.Portal2.Services.Authentication.OpenId;
using Elberix.Flow.Client.Portal2.Server.Communication;
using Elberix.Flow.Client.Portal2.Server.Communication.Administration;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Authentication;

[Route("api/sessions")]
public class SessionsController : BaseController
{
    private readonly ISessionCache _sessionCache;
    private readonly ISettings _settings;
    private readonly IOpenIdService _openIdService;
    private readonly IFlowServerRestClient _flowServerRestClient;
    private readonly ISessionServiceRestClient _sessionServiceRestClient;

    public SessionsController(
        ISessionCache sessionCache,
        IHeaders headers,
        ISettings settings,
        IOpenIdService openIdService,
        IHeadersReader headersReader,
        IFlowServerRestClient flowServerRestClient,
        ISessionServiceRestClient sessionServiceRestClient
    ) : base(headers, headersReader)
    {
        _sessionCache = sessionCache ?? throw new ArgumentNullException(nameof(sessionCache));
        _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        _openIdService = openIdService ?? throw new ArgumentNullException(nameof(openIdService));
        _flowServerRestClient = flowServerRestClient ?? throw new ArgumentNullException(nameof(flowServerRestClient));
        _sessionServiceRestClient = sessionServiceRestClient ?? throw new ArgumentNullException(nameof(sessionServiceRestClient));
    }
    
    [HttpGet("restoreSession")]
    public async Task<Session> Get()
    {
        // Uses the caller's current identity values to ask the session service to restore the
        // session; the same header chain is repeated in the join, token update, logout and
        // takeBackSitting routes.
        var headers = NcHeaderList.New().SittingKey(SittingKey.ToString()).SessionServiceUserName(UserName).SessionKey(SessionKey.ToString()).SessionServiceLanguage(Language).DeviceId(DeviceId);
        return await _sessionServiceRestClient.ExecuteGetAsync<Session>("api/restoreSession", null, headers);
    }

    [HttpGet("openId")]
    public Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration()
    {
        return _openIdService.GetOpenIdConfiguration();
    }

    [HttpPost("saveSession")]
    public async Task<Session> Save([FromBody] SessionData sessionData)
    {
        // Unlike the other routes, the identity headers are taken from the posted body instead of
        // inherited properties, and only the device id comes from the base controller. The result
        // is the session service's restoreSession response.
        var headers = NcHeaderList.New().SittingKey(sessionData.SittingKey).SessionServiceUserName(sessionData.User).SessionKey(sessionData.SessionKey).SessionServiceLanguage(sessionData.Language).DeviceId(DeviceId);
        return await _sessionServiceRestClient.ExecuteGetAsync<Session>("api/restoreSession", null, headers);
    }

    [HttpPost("joinSession")]
    public async Task<Session> Post([FromBody] UserDataBase userData)
    {
        var headers = NcHeaderList.New().SittingKey(SittingKey.ToString()).SessionServiceUserName(UserName).SessionKey(SessionKey.ToString()).SessionServiceLanguage(Language).DeviceId(DeviceId);
        return await _sessionServiceRestClient.ExecutePostAsync<Session>("api/joinSession", null, headers, userData);
    }

    [HttpPost("openId")]
    public async Task<Session> Post([FromBody] OpenIdUserData openIdUserData)
    {
        // Only the device id goes in the headers; the OpenID user data travels in the body to the
        // loginWithIdToken endpoint.
        var headers = NcHeaderList.New().DeviceId(DeviceId);
        return await _sessionServiceRestClient.ExecutePostAsync<Session>("api/loginWithIdToken", null, headers, openIdUserData);
    }

    [HttpPut("updateOidcTokens")]
    public async Task Put([FromBody] OidcTokens oidcTokens)
    {
        var headers = NcHeaderList.New().SittingKey(SittingKey.ToString()).SessionServiceUserName(UserName).SessionKey(SessionKey.ToString()).SessionServiceLanguage(Language).DeviceId(DeviceId);
        await _sessionServiceRestClient.ExecutePostAsync<object>("api/updateOidcTokens", null, headers, oidcTokens);
        // The cache entry is evicted only after the update call returns, so if the session service
        // call throws, the cached entry is kept.
        _sessionCache.Remove(SittingKey);
    }

    [HttpDelete]
    public async Task Delete()
    {
        var headers = NcHeaderList.New().SittingKey(SittingKey.ToString()).SessionServiceUserName(UserName).SessionKey(SessionKey.ToString()).SessionServiceLanguage(Language).DeviceId(DeviceId);
        // The cache entry is removed before the logout call, so it is gone even when that call
        // fails.
        _sessionCache.Remove(SittingKey);
        await _sessionServiceRestClient.ExecuteGetAsync<object>("api/logout", null, headers);
    }

    [HttpPost]
    public async Task<Session> Post([FromBody] UserData userData)
    {
        var headers = NcHeaderList.New().DeviceId(DeviceId);

        try
        {
            return await _sessionServiceRestClient.ExecutePostAsync<Session>("api/login", null, headers, userData);
        }
        catch (Portal2SessionServiceCallException e)
        {
            throw new NcForbiddenException(e.Message);
        }
    }

    [HttpGet("takeBackSitting")]
    public async Task TakeBackSitting()
    {
        var headers = NcHeaderList.New().SittingKey(SittingKey.ToString()).SessionServiceUserName(UserName).SessionKey(SessionKey.ToString()).SessionServiceLanguage(Language).DeviceId(DeviceId);
        await _sessionServiceRestClient.ExecuteGetAsync<object>("api/takeBackSitting", null, headers);
    }

    [Authorize]
    [HttpGet("sso")]
    public async Task<Session> SsoLogin()
    {
        // The Windows account comes from the authenticated HttpContext, which the Authorize
        // attribute on this action requires.
        var winAccount = AccountHelper.GetWinAuthAccount(HttpContext);

        // The shared SSO secret, account, device id and Windows client type are sent both as
        // headers and as query parameters to LogInPreAuthenticated.
        var headers = NcHeaderList.New().SecretToken(_settings.SsoCommonSecret)
                                        .UserName(winAccount)
                                        .DeviceId(DeviceId)
                                        .OperatingSystem(SharedClientType.Windows.ToString());

        var @params = NcParameterList.New().UserName(winAccount)
                                        .DeviceId(DeviceId)
                                        .OperatingSystem(SharedClientType.Windows.ToString())
                                        .SecretToken(_settings.SsoCommonSecret);

        var sharedSession = await _flowServerRestClient.ExecuteGetAsync<SharedSession>("LogInPreAuthenticated", @params, headers);
        // Maps the SharedSession into a Session: UserName takes the full display name while User
        // takes the login, AccessLevel is converted with ToString, and a null or empty culture
        // becomes string.Empty.
        return new Session
        {
            SittingKey = sharedSession.SittingKey,
            UserName = sharedSession.UserFullName,
            LanguageCode = sharedSession.LanguageCode,
            AccessLevel = sharedSession.AccessLevel.ToString(),
            Culture = string.IsNullOrEmpty(sharedSession.Culture) ? string.Empty : sharedSession.Culture,
            SessionKey = sharedSession.SessionKey,
            User = sharedSession.Login
        };
    }
}
