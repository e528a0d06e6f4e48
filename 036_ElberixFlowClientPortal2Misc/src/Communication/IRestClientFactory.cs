/*
 * Abstracts RestClient creation, optionally bound to a base URL chosen by the caller.
 */
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Misc.Communication
{
    public interface IRestClientFactory
    {
        RestClient Create(string baseUrl = null);
    }
}
