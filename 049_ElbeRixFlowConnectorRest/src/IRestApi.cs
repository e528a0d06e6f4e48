/*
 * Sends synchronous REST calls for a RestRequest; Post, Put and Patch also take a body of type T.
 * ParseResponse reads a response into a reference type, and the credential properties carry the
 * API username and password attributes.
 */
using System.Net.Http;
using System.Security.Cryptography;
using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.Rest
{
    public interface IRestApi
    {
        HttpResponseMessage Get(RestRequest request);
        HttpResponseMessage Head(RestRequest request);
        HttpResponseMessage Post<T>(RestRequest request, T t);
        HttpResponseMessage Delete(RestRequest request);
        HttpResponseMessage Put<T>(RestRequest request, T t);
        HttpResponseMessage Patch<T>(RestRequest request, T t);
        T ParseResponse<T>(RestRequest request, HttpResponseMessage responseMessage) where T : class;
        System.Collections.Specialized.NameValueCollection GetQueryStringCollection();
        [ApiUsername]
        string BasicAuthenticationUser { get; set; }
        [ApiPassword]
        string BasicAuthenticationPassword { get; set; }
    }
}
