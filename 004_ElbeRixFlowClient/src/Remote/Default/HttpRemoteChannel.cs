using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.ErrorHandling;

namespace ElbeRix.Flow.Client.Remote.Default
{
    /// <summary>
    /// Base of the http channels: builds {server}/{apiMethod}?… requests with the sitting and
    /// session keys as headers; subclasses may decide how the response and request stream are
    /// obtained.
    /// </summary>
    public abstract class HttpRemoteChannel : IRemoteChannel
    {
        private readonly string serverAddress;
        private readonly TimeSpan timeout;
        private readonly IExceptionHandler exceptionHandler;
        private readonly bool forcePostParametersAsHeaders;

        protected HttpRemoteChannel(string serverAddress, bool forcePostParametersAsHeaders = false)
            : this(serverAddress, TimeSpan.FromSeconds(100), null, forcePostParametersAsHeaders)
        {
        }

        /// <summary>
        /// The exception handler, when given, is told of every failed call before it is rethrown.
        /// </summary>
        protected HttpRemoteChannel(string serverAddress, TimeSpan timeout, IExceptionHandler exceptionHandler, bool forcePostParametersAsHeaders = false)
        {
            this.serverAddress = serverAddress.TrimEnd('/');
            this.timeout = timeout;
            this.exceptionHandler = exceptionHandler;
            this.forcePostParametersAsHeaders = forcePostParametersAsHeaders;
        }

        public bool UseExperimentalDeserialize => false;

        public virtual TimeSpan MachineStepTimeout => TimeSpan.FromSeconds(240);

        public Task<RemoteResponse> Get(string apiMethod, Dictionary<string, string> parameters, TimeSpan? timeoutInSeconds = null)
        {
            return Task.Run(() => Send(() =>
            {
                var request = GetRequest(apiMethod, parameters, timeoutInSeconds);
                using (var response = GetHttpWebResponse(request))
                {
                    return Task.FromResult(response.ToResponse());
                }
            }));
        }

        public Task<RemoteResponse> Post(string apiMethod, Dictionary<string, string> parameters, Func<Stream, Task> writeRequestData, TimeSpan? timeoutInSeconds = null)
        {
            return Task.Run(() => Send(async () =>
            {
                var request = GetRequest(apiMethod, parameters, timeoutInSeconds, forcePostParametersAsHeaders);
                request.Method = "POST";
                using (var requestStream = GetHttpRequestStream(request))
                {
                    await writeRequestData(requestStream);
                }
                using (var response = GetHttpWebResponse(request))
                {
                    return response.ToResponse();
                }
            }));
        }

        /// <summary>
        /// SITTING_KEY and SESSION_KEY go as headers, all other parameters in the query string;
        /// with parametersAsHeaders all parameters go as headers.
        /// </summary>
        protected HttpWebRequest GetRequest(string apiMethod, Dictionary<string, string> parameters, TimeSpan? timeoutInSeconds = null, bool parametersAsHeaders = false)
        {
            var builder = new UriBuilder(serverAddress + "/" + apiMethod);
            var query = HttpUtility.ParseQueryString("");
            foreach (var parameter in parametersAsHeaders ? new Dictionary<string, string>() : parameters.ToQueryStringParameters())
            {
                query.Add(parameter.Key, parameter.Value);
            }
            builder.Query = query.ToString();

#pragma warning disable SYSLIB0014
            var request = WebRequest.CreateHttp(builder.Uri);
#pragma warning restore SYSLIB0014
            request.Timeout = (int)(timeoutInSeconds ?? timeout).TotalMilliseconds;
            foreach (var header in parametersAsHeaders ? parameters : parameters.ToHeadersParameters())
            {
                request.Headers.Add(header.Key, header.Value);
            }
            return request;
        }

        /// <summary>
        /// A reply with an error status is still returned, so that a failure in its body can be
        /// read.
        /// </summary>
        protected virtual HttpWebResponse GetHttpWebResponse(HttpWebRequest request)
        {
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException exception) when (exception.Response is HttpWebResponse response)
            {
                return response;
            }
        }

        protected virtual Stream GetHttpRequestStream(HttpWebRequest request)
        {
            return request.GetRequestStream();
        }

        /// <summary>
        /// Transport failures become a <see cref="TransportException"/>; a timeout or a dropped
        /// connection counts as possibly temporary.
        /// </summary>
        private async Task<RemoteResponse> Send(Func<Task<RemoteResponse>> send)
        {
            try
            {
                return await send();
            }
            catch (WebException exception)
            {
                var temporary = exception.Status is WebExceptionStatus.Timeout or WebExceptionStatus.ConnectionClosed or WebExceptionStatus.KeepAliveFailure;
                var transportException = new TransportException(exception, exception.Message) { IsPossiblyTemporary = temporary };
                exceptionHandler?.Handle(transportException);
                throw transportException;
            }
            catch (Exception exception)
            {
                exceptionHandler?.Handle(exception);
                throw;
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
