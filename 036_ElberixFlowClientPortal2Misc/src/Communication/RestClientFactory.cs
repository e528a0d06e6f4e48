using RestSharp;

namespace Elberix.Flow.Client.Portal2.Misc.Communication
{
    public class RestClientFactory : IRestClientFactory
    {
        /// <summary>
        /// A null baseUrl is handed to RestClient as it stands, so requests then need absolute
        /// resources.
        /// </summary>
        public IRestClient Create(string baseUrl = null)
        {
            return new RestClient(baseUrl);
        }
    }
}
