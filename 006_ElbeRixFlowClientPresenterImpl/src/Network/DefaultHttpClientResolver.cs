/*
 * Keeps one HttpClient over the supplied handler and returns that same instance to every caller.
 */
using System.Net.Http;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network
{
	public class DefaultHttpClientResolver : IHttpClientResolver
	{
		private readonly HttpClient _httpClient;

		public DefaultHttpClientResolver(HttpMessageHandler httpMessageHandler)
		{
			// Passing false means disposing the client leaves the handler intact. The infinite
			// timeout leaves any time limit to the caller.
			_httpClient = new HttpClient(httpMessageHandler, false);
			_httpClient.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
		}

		public HttpClient GetClient() => _httpClient;
	}
}
