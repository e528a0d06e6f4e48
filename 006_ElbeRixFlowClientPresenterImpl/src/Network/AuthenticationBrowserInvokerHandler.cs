/*
 * Turns a browser-based sign-in into an awaitable result. OpenBrowser stores a pending completion
 * source and asks the opener to show the page, passing this object as the callback handler. It
 * then waits until HandleAuthenticationResult or Cancel completes that source. Only one pending
 * sign-in is held at a time.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network;

public class AuthenticationBrowserInvokerHandler(
    IAuthBrowserOpener authBrowserOpener) : IAuthenticationInvoker, IAuthenticationCallbackHandler
{
    private TaskCompletionSource<AuthenticationCallbackResult>? _callback;

    public async Task<AuthenticationCallbackResult> OpenBrowser(string url, bool privateSession)
    {
        var callback = new TaskCompletionSource<AuthenticationCallbackResult>(
            TaskCreationOptions.RunContinuationsAsynchronously);

        // Stored before the browser opens, so a callback that arrives during the opener call still
        // finds it.
        _callback = callback;

        await authBrowserOpener.OpenBrowser(url, privateSession, this);

        return await callback.Task;
    }

    public void HandleAuthenticationResult(string url)
    {
        // Clearing the field after TrySetResult turns any repeated callback into a no-op.
        _callback?.TrySetResult(new AuthenticationCallbackResult { Response = url });
        _callback = null;
    }

    public void Cancel(IMaybe<string> error)
    {
        // Cancellation comes back as a normal result with Cancelled set, not as an exception.
        // Response holds the error text, or an empty string when there is none.
        _callback?.TrySetResult(new AuthenticationCallbackResult
        {
            Cancelled = true,
            Response = error.TryGetValue(out var value) ? value : string.Empty
        });
        _callback = null;
    }
}
