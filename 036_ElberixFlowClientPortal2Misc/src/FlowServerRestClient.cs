/*
 * RestClient bound to a server address at construction, also exposed through
 * IFlowServerRestClient.
 */
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Misc
{
    public class FlowServerRestClient : RestClient, IFlowServerRestClient
    {
        public FlowServerRestClient(string address) : base(address)
        {
        }
    }
}
