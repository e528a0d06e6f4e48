/*
 * Authenticates incoming calls in four ASP.NET Core handlers. Three of them find a partner whose
 * enabled HTTP API has a partner-to-service authorization the request meets, through
 * PartnerCredentials.Matches with different flags, and issue a ticket with the partner's name and
 * id. The fourth checks HTTP Basic credentials against the Identity users and carries their stored
 * claims. PartnerCredentials.Basic parses the Authorization header for both the partner and the
 * user checks.
 */
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;

namespace Elberix.Connector.Service.Core.Areas.Identity;

/// <summary>
/// Checks a request against the ways a partner may call this service (its HTTP API
/// integration's partner-to-service authorizations).
/// </summary>
internal static class PartnerCredentials
{
    /// <summary>
    /// Null when the header is missing or unparsable, not Basic, has no parameter, or its decoded
    /// text has no colon.
    /// </summary>
    public static (string User, string Password)? Basic(HttpRequest request)
    {
        if (!AuthenticationHeaderValue.TryParse(request.Headers.Authorization, out var header) || !"Basic".Equals(header.Scheme, StringComparison.OrdinalIgnoreCase) || header.Parameter == null)
            return null;
        var text = Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter));
        var colon = text.IndexOf(':');
        // Splits at the first colon, so "admin:a:b" gives user "admin" and password "a:b".
        return colon < 0 ? null : (text[..colon], text[(colon + 1)..]);
    }

    /// <summary>
    /// Tries the partner's authorizations in order and is true at the first one met;
    /// implicitAllowed admits implicit ones and apiKeyOnly limits the check to API keys.
    /// </summary>
    public static bool Matches(IPartner partner, HttpRequest request, bool implicitAllowed, bool apiKeyOnly)
    {
        // A null partner or a disabled or absent HTTP API leaves no authorizations, so the result
        // is false.
        var authorizations = partner?.HttpApi is { Enabled: true } api ? api.Authorizations.Where(a => a.PartnerToService) : Enumerable.Empty<PartnerAuthorization>();
        var basic = Basic(request);
        foreach (var authorization in authorizations)
        {
            switch (authorization)
            {
                case Implicit when implicitAllowed && !apiKeyOnly:
                    return true;
                // User and password are compared with ordinal ==, so case matters in both.
                case UsernameAuthorization user when !apiKeyOnly && basic != null:
                    if (user.User == basic.Value.User && (string)user.Password == basic.Value.Password)
                        return true;
                    break;
                // Checked in every mode; the key is read from the named header or query parameter,
                // and a missing value never matches.
                case ApiKeyAuthorization key:
                    var given = key.Location == ApiKeyLocation.HttpHeader ? request.Headers[key.KeyName].ToString() : request.Query[key.KeyName].ToString();
                    if (!string.IsNullOrEmpty(given) && given == (string)key.Key)
                        return true;
                    break;
            }
        }
        return false;
    }

    public static AuthenticateResult Success(IPartner partner, string scheme)
    {
        // The name claim falls back to the partner id when the name is null; the Partner claim
        // always holds the id.
        var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, partner.Name ?? partner.Id.ToString()), new Claim("Partner", partner.Id.ToString()) }, scheme);
        return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), scheme));
    }
}

/// <summary>A partner calling with the credentials of one of its partner-to-service authorizations.</summary>
public class PartnerAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IPartnerRepository partnerRepository)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        // Loads all partners and takes the first the request matches; implicit authorizations do
        // not count here.
        var partner = (await partnerRepository.ListAsync(Context.RequestAborted)).FirstOrDefault(p => PartnerCredentials.Matches(p, Request, false, false));
        return partner == null ? AuthenticateResult.Fail("No partner with these credentials") : PartnerCredentials.Success(partner, Scheme.Name);
    }
}

/// <summary>A partner calling with one of its API keys.</summary>
public class PartnerApiKeyAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IPartnerRepository partnerRepository)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        // Same search, but only API keys count.
        var partner = (await partnerRepository.ListAsync(Context.RequestAborted)).FirstOrDefault(p => PartnerCredentials.Matches(p, Request, false, true));
        return partner == null ? AuthenticateResult.Fail("No partner with this API key") : PartnerCredentials.Success(partner, Scheme.Name);
    }
}

/// <summary>
/// A Flow server posting to a partner route ({partnerId}): the partner must exist and the call
/// must meet one of its partner-to-service authorizations (an implicit one lets any call in).
/// </summary>
public class Flow6ServerAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IPartnerRepository partnerRepository)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        // The last path segment after trimming a trailing slash, so "/events/{partnerId}/" yields
        // {partnerId}.
        var segment = Request.Path.Value?.TrimEnd('/').Split('/').LastOrDefault();
        if (!Guid.TryParse(segment, out var partnerId))
            return AuthenticateResult.Fail("No partner in the address");
        var partner = await partnerRepository.GetByIdAsync(partnerId, Context.RequestAborted);
        // Implicit authorizations count here; an unknown id gives a null partner, which Matches
        // rejects.
        return PartnerCredentials.Matches(partner, Request, true, false) ? PartnerCredentials.Success(partner, Scheme.Name) : AuthenticateResult.Fail("Partner unknown or not authorized");
    }
}

/// <summary>HTTP Basic sign-in of a user of this service; the user's claims (IsAdmin) come along.</summary>
public class BasicAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, UserManager<IdentityUser> userManager)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        var basic = PartnerCredentials.Basic(Request);
        // NoResult rather than Fail leaves room for other schemes when no Basic header is sent.
        if (basic == null)
            return AuthenticateResult.NoResult();
        var user = await userManager.FindByNameAsync(basic.Value.User);
        if (user == null || !await userManager.CheckPasswordAsync(user, basic.Value.Password))
            return AuthenticateResult.Fail("Wrong user name or password");
        var claims = new List<Claim> { new(ClaimTypes.Name, user.UserName!) };
        // Claims stored for the user are added after the name claim.
        claims.AddRange(await userManager.GetClaimsAsync(user));
        return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(new ClaimsIdentity(claims, Scheme.Name)), Scheme.Name));
    }
}
