/*
 * Builds a RestRequest for a resource and method, stamped with session context and optional body.
 */
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Misc
{
    public interface IPortal2SessionServiceRequestBuilder
    {
        RestRequest Get(string resource, Method method, ISessionContext sessionContext, object body = null);
    }
}
