/*
 * Builds a MoveForwardRequest from a raw NServiceKit HTTP request.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests.Helpers
{   
    public interface IMoveForwardRequestDeserializer
    {
        MoveForwardRequest Deserialize(IHttpRequest request);
    }
}
