using RestSharp;

namespace Elberix.Flow.Client.Portal2.Misc.Communication
{
    public class RestClientFactory : IRestClientFactory
    {
        /// <summary>
        /// A null baseUrl gives a RestClient without a base address, so requests then need absolute
        /// resources.
        /// </summary>
        public RestClient Create(string baseUrl = null)
        {
            return baseUrl == null ? new RestClient() : new RestClient(baseUrl);
        }
    }
}
