// Stand-in for IIS's "Windows" authentication scheme, which only IIS (the ASP.NET Core Module)
// registers. 057 Elberix.Flow.Client.Portal2.Web.Api makes "Windows" its default scheme: its
// NcAuthorize refusals forbid through it and its Windows sign-on (GET api/sessions/sso) asks it for
// the user. Outside IIS (no ASPNETCORE_IIS_HTTPAUTH, which the module sets) this handler takes the
// name: it signs in the Windows user named by the "WindowsUser" setting (no user when it is unset),
// challenges with 401 and forbids with 403. It checks no credentials.
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace IisWindowsAuthentication;

public class WindowsAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IConfiguration configuration)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        var user = configuration["WindowsUser"];
        if (string.IsNullOrEmpty(user))
        {
            return Task.FromResult(AuthenticateResult.NoResult());
        }
        var identity = new ClaimsIdentity([new Claim(ClaimTypes.Name, user)], Scheme.Name);
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme.Name)));
    }

    protected override Task HandleChallengeAsync(AuthenticationProperties properties)
    {
        Response.StatusCode = 401;
        return Task.CompletedTask;
    }

    protected override Task HandleForbiddenAsync(AuthenticationProperties properties)
    {
        Response.StatusCode = 403;
        return Task.CompletedTask;
    }
}

public static class WindowsAuthenticationExtensions
{
    /// <summary>
    /// Adds the stand-in as the "Windows" scheme when the program runs outside IIS.
    /// </summary>
    public static AuthenticationBuilder AddWindowsOutsideIis(this AuthenticationBuilder builder) =>
        Environment.GetEnvironmentVariable("ASPNETCORE_IIS_HTTPAUTH") != null
            ? builder
            : builder.AddScheme<AuthenticationSchemeOptions, WindowsAuthenticationHandler>("Windows", null);
}
