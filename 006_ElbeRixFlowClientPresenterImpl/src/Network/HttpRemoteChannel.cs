/*
 * Sends GET and POST calls to the remote API over an HttpClient and wraps each reply in a Response
 * carrying the body stream, a mapped status and a body-failure flag. Each call runs the same
 * order: ensure an OIDC token is available or refreshed, split the parameters into query string
 * and headers, build the request with keep-alive, user and auth headers, wait for connectivity if
 * offline, then send under a timeout. Any exception is passed to the injected handler and then
 * rethrown.
 */
using ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Util;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network
{
	public class HttpRemoteChannel : IRemoteChannel, IDisposable
	{
		public HttpRemoteChannel(
			IOnlinenessStatusProvider onlinenessStatusProvider,
			Action<Exception> handleException,
			string serverAddress,
			IHttpClientResolver httpClientResolver,
			IHttpAuthenticationProvider httpAuthenticationProvider,
			IUserIdHeaderProvider userIdHeaderProvider,
			IOidcRefreshHandler refreshHandler,
			IPreferences preferences,
			bool allowCustomMachineStepTimeout = false,
			bool forcePostParametersAsHeaders = false)
		{
			// Trailing slashes are removed so BuildUri can join with exactly one '/'; for example
			// "host/api/" with method "Load" gives "host/api/Load".
			_serverAddress = serverAddress.TrimEnd('/');
			_onlinenessStatusProvider = onlinenessStatusProvider;
			_handleException = handleException;
			_httpClientResolver = httpClientResolver;
			_httpAuthenticationProvider = httpAuthenticationProvider;
			_userIdHeaderProvider = userIdHeaderProvider;
			_oidcRefreshHandler = refreshHandler;
			_preferences = preferences;
			_allowCustomMachineStepTimeout = allowCustomMachineStepTimeout;
			_forcePostParametersAsHeaders = forcePostParametersAsHeaders;
		}

		public async Task<RemoteResponse> Get(
			string apiMethod,
			Dictionary<string, string> parameters,
			TimeSpan? timeout = null)
		{
			try
			{
				// The token check runs before anything else. A false result aborts the call with
				// OidcRefreshException, which the catch block also hands to _handleException.
				if (!await _oidcRefreshHandler.GetOrRefreshTokenAsync())
				{
					throw new OidcRefreshException("Unable to refresh session, you will need to logout and in again to proceed.");
				}
				// The same parameter dictionary is split into a query-string part and a header
				// part.
				var queryStringParameters = parameters.ToQueryStringParameters();
				var headerParameters = parameters.ToHeadersParameters();
				var client = _httpClientResolver.GetClient();
				using var request = CreateRequest(HttpMethod.Get, BuildUri(apiMethod, queryStringParameters), headerParameters, null);
				// When offline, the wait for a connection is bounded by a 60-second cancellation
				// token before the request is sent.
				if (!_onlinenessStatusProvider.IsOnline())
				{
					using var onlineStatusTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60));
					await _onlinenessStatusProvider.WaitConnection(onlineStatusTokenSource.Token);
				}

				// The caller's timeout wins; without one, the 100-second default applies.
				using var cancellationTokenSource = new CancellationTokenSource(timeout ?? _defaultTimeOut);
				var result = await client.SendAsync(request, cancellationTokenSource.Token);
				var content = result.Content;
				// The presence of this marker header becomes the failure flag on the Response. Get
				// returns every status code without checking it.
				var failureInResponseBody = result.Headers.Contains("8396AFEF-958A-4087-859E-6A6E2F0D4209");
				return new Response(
					await content.ReadAsStreamAsync(),
					CreateResponseStatus(result.StatusCode, result.Headers),
					failureInResponseBody
				);
			}
			catch (Exception e)
			{
				_handleException(e);
				throw;
			}
		}

		public async Task<RemoteResponse> Post(
			string apiMethod,
			Dictionary<string, string> parameters,
			Func<Stream, Task> writeRequestData,
			TimeSpan? timeout = null)
		{
			try
			{
				if (!await _oidcRefreshHandler.GetOrRefreshTokenAsync())
				{
					throw new OidcRefreshException("Unable to refresh session, you will need to logout and in again to proceed.");
				}
				// With _forcePostParametersAsHeaders, every parameter goes into headers and the
				// URL gets no query string.
				var queryStringParameters = _forcePostParametersAsHeaders
					? new Dictionary<string, string>()
					: parameters.ToQueryStringParameters();
				var headerParameters = _forcePostParametersAsHeaders
					? parameters
					: parameters.ToHeadersParameters();

				// The body is streamed: writeRequestData fills the stream while the request is
				// being sent, and closing the stream ends the body.
				var content = new PushStreamContent(async (stream, _, _) =>
				{
					await writeRequestData(stream);
					stream.Close();
				});
				var client = _httpClientResolver.GetClient();
				using var request = CreateRequest(HttpMethod.Post, BuildUri(apiMethod, queryStringParameters), headerParameters, content);
				if (!_onlinenessStatusProvider.IsOnline())
				{
					using var onlineStatusTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60));
					await _onlinenessStatusProvider.WaitConnection(onlineStatusTokenSource.Token);
				}

				using var cancellationTokenSource = new CancellationTokenSource(timeout ?? _defaultTimeOut);
				var result = await client.SendAsync(request, cancellationTokenSource.Token);
				var failureInResponseBody = result.Headers.Contains("8396AFEF-958A-4087-859E-6A6E2F0D4209");
				// A 401 reply is returned as a Response so the caller can see a Basic challenge.
				// Any other non-success status makes EnsureSuccessStatusCode throw, and that
				// exception goes to the handler.
				if (result.StatusCode == HttpStatusCode.Unauthorized)
				{
					return new Response(
						await result.Content.ReadAsStreamAsync(),
						CreateResponseStatus(result.StatusCode, result.Headers),
						failureInResponseBody
					);
				}
				else
				{
					result.EnsureSuccessStatusCode();
				}
				return new Response(
					await result.Content.ReadAsStreamAsync(),
					CreateResponseStatus(result.StatusCode, result.Headers),
					failureInResponseBody
				);
			}
			catch (Exception e)
			{
				_handleException(e);
				throw;
			}
		}

		public bool UseExperimentalDeserialize => false;

		/// <summary>
		/// Value in seconds: 240, unless custom timeouts are allowed and preferences supply a
		/// value. A null preferences object or a null setting also gives 240.
		/// </summary>
		public TimeSpan MachineStepTimeout =>
			TimeSpan.FromSeconds(_allowCustomMachineStepTimeout ? _preferences?.MachineStepConnectionTimeout ?? 240 : 240);

		#region Private methods

		/// <summary>
		/// Maps 200 to Ok. A 401 becomes AuthenticationErrorDueToChallenge only when a
		/// WWW-Authenticate value starts with "Basic". Every other code, including other 401s and
		/// non-200 successes, is Other.
		/// </summary>
		private static ResponseStatus CreateResponseStatus(HttpStatusCode httpStatus, System.Net.Http.Headers.HttpResponseHeaders headers)
		{
			return httpStatus switch
			{
				HttpStatusCode.OK => ResponseStatus.Ok,
				HttpStatusCode.Unauthorized when headers.FirstOrNone(h => h.Key == "WWW-Authenticate")
					.SelectOrFalse(h => h.Value.Any(v => v.StartsWith("Basic"))) => ResponseStatus.AuthenticationErrorDueToChallenge,
				_ => ResponseStatus.Other
			};
		}

		/// <summary>
		/// Joins the address and method, and adds an encoded query only when parameters exist; for
		/// example {a:"1", b:"x"} gives "?a=1&amp;b=x".
		/// </summary>
		private string BuildUri(string apiMethod, Dictionary<string, string> parameters)
		{
			var builder = new UriBuilder(_serverAddress + "/" + apiMethod);
			if (parameters.Any())
			{
				var query = HttpUtility.ParseQueryString("");
				foreach (var key in parameters.Keys)
				{
					query.Add(key, parameters[key]);
				}
				builder.Query = query.ToString();
			}
			return builder.ToString();
		}
		
		private HttpRequestMessage CreateRequest(HttpMethod httpMethod, string uri, Dictionary<string, string> headers, HttpContent content)
		{
			var request = new HttpRequestMessage(httpMethod, uri);
			// When KeepAlive is off in preferences, each request carries Connection: close.
			request.Headers.ConnectionClose = !_preferences.KeepAlive;
			if (content != null)
			{
				request.Content = content;
			}
			foreach (var h in headers)
			{
				// Headers are added without format validation, and the boolean result is ignored.
				request.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			// The user-name header is added only when the provider returns a value.
			_userIdHeaderProvider.GetUserIdHeader().IfSome(
					id => request.Headers.TryAddWithoutValidation("Flow-User-Name", id)
			);
			// Authentication is read from the provider each time a request is built, so a later
			// change of credentials applies to the next call.
			request.SetRequestAuthentication(_httpAuthenticationProvider);
			return request;
		}

		#region IDisposable

		public void Dispose()
		{
			// nothing to dispose
		}

		#endregion

		#endregion

		private readonly string _serverAddress;
		private readonly IOnlinenessStatusProvider _onlinenessStatusProvider;
		private readonly Action<Exception> _handleException;
		private readonly IHttpClientResolver _httpClientResolver;
		private readonly IHttpAuthenticationProvider _httpAuthenticationProvider;
		private readonly IUserIdHeaderProvider _userIdHeaderProvider;
		private readonly IOidcRefreshHandler _oidcRefreshHandler;
		private readonly IPreferences _preferences;
		private readonly bool _allowCustomMachineStepTimeout;
		private readonly bool _forcePostParametersAsHeaders;
		/// <summary>
		/// Bounds SendAsync, which by default also buffers the response body.
		/// </summary>
		private readonly TimeSpan _defaultTimeOut = TimeSpan.FromSeconds(100);
	}
}
