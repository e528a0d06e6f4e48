/*
 * Shows a login page in a WebView2 control inside a new form owned by the parent form, and turns
 * the first navigation to the end URL into a browser result. Each InvokeAsync call builds a fresh
 * form and disables the owner while it is open. It then waits on a semaphore that is released
 * either by the redirect or by the form closing. Closing without a redirect leaves the default
 * UserCancel result.
 */
using IdentityModel.OidcClient.Browser;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace Elberix.Flow.Client.Web.Forms;

public class AuthenticationWebView : IBrowser
{
  private readonly Func<Form> _formFactory;
  private readonly Form _parent;
  private BrowserOptions? _options;

  private AuthenticationWebView(Func<Form> formFactory, Form parent)
  {
    _formFactory = formFactory;
    _parent = parent;
  }

  /// <summary>
  /// Title and size are captured in a factory, so each call creates its own form.
  /// </summary>
  public AuthenticationWebView(Form parent, string title = "Authenticating ...", int width = 1024, int height = 768)
    : this(() =>
      {
        return new Form
        {
          Name = "Authentication",
          Text = title,
          Width = width,
          Height = height
        };
      }, parent)
  {
  }

  public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken token = default)
  {
    _options = options;
    using var form = _formFactory.Invoke();
    using var browser = new WebView2 { Dock = DockStyle.Fill };
    
    try
    {
      var signal = new SemaphoreSlim(0, 1);
      // Stays UserCancel unless the redirect handler replaces it.
      var result = new BrowserResult { ResultType = BrowserResultType.UserCancel };


      form.FormClosed += (_, _) => signal.Release();
      form.Closing += (_, _) => form.Owner.Enabled = true;
      form.Load += (_, _) => form.Owner.Enabled = false;
      
      browser.NavigationStarting += (s, e) =>
      {
        if (!IsBrowserNavigatingToRedirectUri(new Uri(e.Uri))) return;

        // Cancelling stops the browser from loading the custom scheme; the full redirect URI,
        // query included, becomes the response.
        e.Cancel = true;
        result = new BrowserResult { ResultType = BrowserResultType.Success, Response = new Uri(e.Uri).AbsoluteUri };
        signal.Release();
        form.Close();
      };

      try
      {
        form.Controls.Add(browser);
        browser.Show();

        form.Show(_parent);
        var environmentOptions = new CoreWebView2EnvironmentOptions
        {
            AllowSingleSignOnUsingOSPrimaryAccount = true,
        };
        // The browser profile lives in a fixed folder under the temp path, with single sign-on
        // through the OS primary account enabled.
        await browser.EnsureCoreWebView2Async(
          await CoreWebView2Environment.CreateAsync(userDataFolder: Path.Combine(Path.GetTempPath(), "Flow Web App"), options: environmentOptions)
        );
        // Cookies in that shared folder are cleared before navigating, so each login starts
        // without earlier session cookies.
        browser.CoreWebView2.CookieManager.DeleteAllCookies();
        browser.CoreWebView2.Navigate(_options.StartUrl);
        // If the token is cancelled, this throws, and the finally blocks still hide the form and
        // dispose the browser.
        await signal.WaitAsync(token);
      }
      finally
      {
        form.Hide();
        browser.Hide();
      }

      return result;
    }
    finally
    {
        browser?.Dispose();
    }
  }
  
  private bool IsBrowserNavigatingToRedirectUri(Uri uri)
  {
    return uri.AbsoluteUri.StartsWith(_options?.EndUrl ?? string.Empty);
  }
}
