/*
 * Starts an external browser sign-in by marking authentication as in progress and publishing the
 * URL. It then hands the outcome, either a result URL or a cancellation, to a one-shot Callback.
 * Both paths clear the in-progress flag even when no callback is set.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network
{
	public class BrowserCallbackHandler : IAuthenticationCallbackListener, IAuthenticationCallbackHandler
	{
		public IMaybe<Action<AuthenticationCallbackResult>> Callback { get; set; } = Actually.No<Action<AuthenticationCallbackResult>>();

		private readonly IPublisher<OpenUrlInfo> _openBrowserPublisher;
		private readonly IAuthenticationState _authenticationState;

		public BrowserCallbackHandler(IPublisher<OpenUrlInfo> openBrowserPublisher, IAuthenticationState authenticationState)
		{
			_openBrowserPublisher = openBrowserPublisher;
			_authenticationState = authenticationState;
		}

		public void OpenBrowser(OpenUrlInfo urlInfo)
		{
			_authenticationState.SetAuthenticating(true);
			_openBrowserPublisher.Publish(urlInfo);
		}

		public void HandleAuthenticationResult(string url)
		{
			_authenticationState.SetAuthenticating(false);
			Callback.IfSome(task =>
			{
				// The callback is cleared before it is invoked, so it fires only once, and a new
				// Callback set from inside it is kept.
				Callback = Actually.No<Action<AuthenticationCallbackResult>>();

				task(new AuthenticationCallbackResult { Response = url });
			});
		}

		public void Cancel(IMaybe<string> error)
		{
			_authenticationState.SetAuthenticating(false);
			Callback.IfSome(task =>
			{
				var hasErrorText = error.TryGetValue(out var errorText);
				Callback = Actually.No<Action<AuthenticationCallbackResult>>();

				// A missing error text becomes an empty response rather than null.
				task(new AuthenticationCallbackResult { Cancelled = true, Response = hasErrorText ? errorText : string.Empty });
			});
		}
	}
}
