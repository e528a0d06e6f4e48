using IdentityModel.OidcClient.Browser;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;

namespace Elberix.Flow.Client.Web.Forms;

public class AuthenticationManager : IAuthenticationNavigationManager
{
  private readonly IAuthenticationCallbackHandler _authenticationCallbackHandler;
  private readonly AuthenticationWebView _browser;

  public AuthenticationManager(
    IAuthenticationCallbackHandler authenticationCallbackHandler,
    Form mainForm 
  )
  {
    _authenticationCallbackHandler = authenticationCallbackHandler;
    _browser = new AuthenticationWebView(mainForm, "Authenticating ...");
  }

  public string GetOAuthCallback()
  {
    return "ncflow://authenticate";
  }

  public string GetOpenIdCallback()
  {
    return "ncflow://openid";
  }

  public async Task OpenLoginPage(string url)
  {
    var result = await _browser.InvokeAsync(new BrowserOptions(url, "ncflow://"));

    switch (result.ResultType)
    {
      case BrowserResultType.Success:
        _authenticationCallbackHandler.HandleAuthenticationResult(result.Response);
        break;
      case BrowserResultType.UserCancel:
        _authenticationCallbackHandler.Cancel(Actually.No<string>());
        break;
      default:
        // Any other result type is reported as a cancel carrying the text "Error:
        // ErrorDescription".
        _authenticationCallbackHandler.Cancel((result.Error + ": " + result.ErrorDescription).ToSome());
        break;
    }
  }
}
