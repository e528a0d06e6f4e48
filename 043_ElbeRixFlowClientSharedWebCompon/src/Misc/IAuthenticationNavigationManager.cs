/*
 * Supplies the OAuth and OpenID callback strings and asynchronously opens a login page URL.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

using System.Threading.Tasks;

public interface IAuthenticationNavigationManager
{
    string GetOAuthCallback();
    string GetOpenIdCallback();

    Task OpenLoginPage(string url);
}
