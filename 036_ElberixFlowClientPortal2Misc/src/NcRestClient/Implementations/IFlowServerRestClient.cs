/*
 * Extends the REST client with an async call that uses System.Net.Http's HttpMethod, sends string
 * content with a header list, and yields a Stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;

namespace Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations
{
    public interface IFlowServerRestClient : INcRestClient
    {
        Task<Stream> ExecuteBinaryDataAsync(HttpMethod method, string resource, List<NcHeader> headers, string content);
    }
}
