/*
 * Supplies an HttpClient to its callers.
 */
using System.Net.Http;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network
{
    public interface IHttpClientResolver
    {
        HttpClient GetClient();
    }
}
