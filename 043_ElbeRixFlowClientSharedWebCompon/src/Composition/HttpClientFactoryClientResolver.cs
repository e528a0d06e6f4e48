/*
 * Supplies HTTP clients to code that depends on IHttpClientResolver by asking the injected
 * IHttpClientFactory for the client registered under one fixed name.
 */
using ElbeRix.Flow.Client.Presenter.Impl.Network;

namespace ElbeRix.Flow.Client.SharedWebComponents.Composition
{
    public class HttpClientFactoryClientResolver : IHttpClientResolver
    {
        /// <summary>
        /// Each GetClient call uses this name, so every client returned gets whatever configuration
        /// is registered under it.
        /// </summary>
        public const string HttpClientResolverName = "RemoteChannelClient";
        private readonly System.Net.Http.IHttpClientFactory _httpClientFactory;

        public HttpClientFactoryClientResolver(System.Net.Http.IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        public System.Net.Http.HttpClient GetClient()
        {
            return _httpClientFactory.CreateClient(HttpClientResolverName);
        }
    }
}
