/*
 * Abstracts HttpClient creation so callers can receive clients through injection.
 */
using System.Net.Http;

namespace Elberix.Flow.Client.Portal2.Misc.Communication
{
    public interface IHttpClientFactory
    {
        HttpClient Create();
    }
}
