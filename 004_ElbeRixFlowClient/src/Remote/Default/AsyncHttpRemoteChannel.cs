/*
 * Adds task-based GET and POST to the HTTP channel. The base class builds the request, and
 * subclasses decide how the request stream and the response are awaited. POST sets the method,
 * writes the body through the caller's callback, and only then awaits the response, so the two
 * abstract members are used in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;

namespace ElbeRix.Flow.Client.Remote.Default
{
    public abstract class AsyncHttpRemoteChannel : HttpRemoteChannel, IAsyncRemoteChannel
    {
        protected AsyncHttpRemoteChannel(string serverAddress)
            : base(serverAddress)
        { }

        public async Task<RemoteResponse> GetAsync(string apiMethod, Dictionary<string, string> parameters)
        {
            var request = GetRequest(apiMethod, parameters);

            // The response is disposed when this block ends, so ToResponse must take everything it
            // needs from it before returning.
            using (var response = await GetAsyncHttpWebResponse(request))
            {
                return response.ToResponse();
            }
        }

        public async Task<RemoteResponse> PostAsync(string apiMethod, Dictionary<string, string> parameters, Action<Stream> writeRequestData)
        {
            var request = GetRequest(apiMethod, parameters);
            request.Method = "POST";

            using (var requestStream = await GetAsyncHttpRequestStream(request))
            {
                // The caller writes the body synchronously, and the stream is closed here before
                // the response is awaited.
                writeRequestData(requestStream);
            }

            using (var response = await GetAsyncHttpWebResponse(request))
            {
                return response.ToResponse();
            }
        }

        /// <summary>
        /// PostAsync calls this only after the request stream has been written and closed.
        /// </summary>
        protected abstract Task<HttpWebResponse> GetAsyncHttpWebResponse(HttpWebRequest request);
        protected abstract Task<Stream> GetAsyncHttpRequestStream(HttpWebRequest request);
    }
}
