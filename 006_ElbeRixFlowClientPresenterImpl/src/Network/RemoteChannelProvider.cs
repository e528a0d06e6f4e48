/*
 * Holds the dependencies shared by remote channels and builds a new HttpRemoteChannel for each
 * requested server address. Every channel it creates shares the same onlineness provider,
 * exception handler, client resolver, user header provider, refresh handler, preferences,
 * authentication provider and timeout switch. Only the address and the header-forcing flag vary
 * between calls.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Runtime;

using System;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network;

public class RemoteChannelProvider : IRemoteChannelProvider
{
	public RemoteChannelProvider(
			IOnlinenessStatusProvider onlinenessStatusProvider,
			Action<Exception> handleException,
			IHttpClientResolver httpClientResolver,
			IUserIdHeaderProvider userIdHeaderProvider,
			IOidcRefreshHandler refreshHandler,
			IPreferences preferences,
			IHttpAuthenticationProvider httpAuthenticationProvider,
			bool allowCustomMachineStepTimeout = false)
	{
		_onlinenessStatusProvider = onlinenessStatusProvider;
		_handleException = handleException;
		_httpClientResolver = httpClientResolver;
		_userIdHeaderProvider = userIdHeaderProvider;
		_oidcRefreshHandler = refreshHandler;
		_preferences = preferences;
		_httpAuthenticationProvider = httpAuthenticationProvider;
		_allowCustomMachineStepTimeout = allowCustomMachineStepTimeout;
	}

	/// <summary>
	/// Nothing is cached: each call returns a fresh channel that the caller owns.
	/// forcePostParametersAsHeaders moves every POST parameter into headers.
	/// </summary>
	public IRemoteChannel CreateRemoteChannel(
		string serverAddress,
		bool forcePostParametersAsHeaders = false)
	{
		// Arguments follow HttpRemoteChannel's constructor order, where the authentication
		// provider comes before the user header provider.
		return new HttpRemoteChannel(_onlinenessStatusProvider, _handleException, serverAddress, _httpClientResolver, _httpAuthenticationProvider, _userIdHeaderProvider, _oidcRefreshHandler, _preferences, _allowCustomMachineStepTimeout, forcePostParametersAsHeaders);
	}

	private readonly IOnlinenessStatusProvider _onlinenessStatusProvider;
	private readonly Action<Exception> _handleException;
	private readonly IHttpClientResolver _httpClientResolver;
	private readonly IUserIdHeaderProvider _userIdHeaderProvider;
	private readonly IOidcRefreshHandler _oidcRefreshHandler;
	private readonly IPreferences _preferences;
	private readonly IHttpAuthenticationProvider _httpAuthenticationProvider;
	private readonly bool _allowCustomMachineStepTimeout;
}
