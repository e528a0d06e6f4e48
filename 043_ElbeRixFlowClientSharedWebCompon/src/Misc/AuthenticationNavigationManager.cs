/*
 * Connects Blazor JavaScript interop to an authentication callback handler. OpenLoginPage calls
 * the JavaScript function "openAuthPage" with the login URL and a reference to this instance. The
 * script later calls back through that reference, to AuthCallback with a result URL or to
 * AuthCallbackCancel, and both are forwarded to the handler. Both callback getters return the
 * app's base URI in absolute form.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

public class AuthenticationNavigationManager : IAuthenticationNavigationManager
{
    private readonly IAuthenticationCallbackHandler _authenticationCallbackHandler;
    private readonly NavigationManager _navigationManager;
    private readonly IJSRuntime _jsRuntime;
    /// <summary>
    /// Created once in the constructor and passed on every OpenLoginPage call, so the script always
    /// calls back into this same instance.
    /// </summary>
    private readonly DotNetObjectReference<AuthenticationNavigationManager> _currentRef;

    public AuthenticationNavigationManager(IAuthenticationCallbackHandler authenticationCallbackHandler, NavigationManager navigationManager, IJSRuntime jsRuntime)
    {
        _authenticationCallbackHandler = authenticationCallbackHandler;
        _navigationManager = navigationManager;
        _jsRuntime = jsRuntime;
        _currentRef = DotNetObjectReference.Create(this);
    }

    public string GetOAuthCallback()
    {
        // The OAuth and OpenID callbacks are identical: both go back to the application root.
        return new Uri(_navigationManager.BaseUri).AbsoluteUri;
    }

    public string GetOpenIdCallback()
    {
        return new Uri(_navigationManager.BaseUri).AbsoluteUri;
    }

    public async Task OpenLoginPage(string url)
    {
        await _jsRuntime.InvokeVoidAsync("openAuthPage", url, _currentRef);
    }

    [JSInvokable("AuthCallbackCancel")]
    public void AuthCallbackCancel()
    {
        // No URL comes from the script on cancel, so the handler receives Actually.No<string>() in
        // its place.
        _authenticationCallbackHandler.Cancel(Actually.No<string>());
    }

    [JSInvokable("AuthCallback")]
    public void AuthCallback(string url)
    {
        _authenticationCallbackHandler.HandleAuthenticationResult(url);
    }
}
