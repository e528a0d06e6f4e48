/*
 * Each Check returns the payload of a successful response and throws on failure instead of
 * returning.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Services
{
    using RestSharp;
    using Elberix.Flow.Communication;

    public interface IResponseValidator
    {
        T Check<T>(FlowServerResponse<T> response);
        T Check<T>(IRestResponse response);
        string Check(IRestResponse response);
    }
}
