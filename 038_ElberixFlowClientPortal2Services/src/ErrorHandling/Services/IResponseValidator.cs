/*
 * Returns results from successful Flow server or REST responses, and throws instead of returning
 * on failure.
 */
using Elberix.Flow.Client.Portal2.Server.Communication;
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services
{
    public interface IResponseValidator
    {
        T Check<T>(FlowServerResponse<T> response);
        T Check<T>(RestResponse response);
        string Check(RestResponse response);
    }
}
