/*
 * Creates a fresh HttpClient on every call, implementing IHttpClientFactory for injection.
 */
using System.Net.Http;

namespace Elberix.Flow.Client.Portal2.Misc.Communication
{
    public class HttpClientFactory : IHttpClientFactory
    {
        public HttpClient Create()
        {
            return new HttpClient();
        }
    }
}
