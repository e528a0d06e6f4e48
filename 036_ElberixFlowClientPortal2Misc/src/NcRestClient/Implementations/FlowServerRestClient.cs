/*
 * Talks to the Flow Server. The base NcRestClient sends requests to Settings.FlowServerAddress,
 * and ValidateResult here unwraps the FlowServerResponse<T> envelope, returning Result or throwing
 * FlowServerCallException. ExecuteBinaryDataAsync bypasses RestSharp, uses a fresh HttpClient to
 * send JSON, and returns the response body as a stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using RestSharp;
using Newtonsoft.Json;
using System.Text;
using Elberix.Flow.Client.Portal2.Misc.Communication;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Misc.Exceptions;
using Elberix.Flow.Client.Portal2.Server.Communication;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;

namespace Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations
{
    public class FlowServerRestClient : NcRestClient, IFlowServerRestClient
    {
        #region Constructors

        public FlowServerRestClient(ISettings settings, INcJsonConverter converter, IApiMessageService apiMessageService, RestClient client)
            : base(settings, converter, apiMessageService, client)
        {
        }

        #endregion Constructors

        #region Public Methods

        public async Task<Stream> ExecuteBinaryDataAsync(HttpMethod method, string resource, List<Models.NcHeader>? headers, string content)
        {
            var baseUrl = GetBaseUrl(RequestTarget);

            using (var httpClient = new HttpClient())
            {
                // 600000 seconds is about 6.9 days, so HttpClient effectively never times out a
                // binary transfer.
                httpClient.Timeout = TimeSpan.FromSeconds(600000);

                // Headers go on this throwaway client's defaults, so they apply only to this one
                // request.
                headers?.ForEach(h => httpClient.DefaultRequestHeaders.Add(h.Name, h.Value));

                // The body is always sent as UTF-8 JSON, whatever the HTTP method.
                var request = new HttpRequestMessage(method, new Uri(baseUrl).Append(resource))
                {
                    Content = new StringContent(content, Encoding.UTF8, "application/json")
                };

                var result = await httpClient.SendAsync(request);

                // A response that carries this marker header counts as a workflow failure even
                // when its status is a success. Its body becomes the technical info.
                if (result.Headers.Contains("8396AFEF-958A-4087-859E-6A6E2F0D4209"))
                {
                    var innerFlowFailureMessage = await result.Content.ReadAsStringAsync();

                    throw new FlowServerCallException(HttpStatusCode.InternalServerError, "Error: Machine workflow failed", innerFlowFailureMessage, resource);
                }

                // Other failures use the reason phrase as the message and the response body as the
                // technical info.
                if (!result.IsSuccessStatusCode)
                {
                    var errorBody = await result.Content.ReadAsStringAsync();

                    throw new FlowServerCallException(result.StatusCode, result.ReasonPhrase, errorBody, resource);
                }

                return await result.Content.ReadAsStreamAsync();
            }
        }

        #endregion Public Methods

        #region Override

        protected override RequestTarget SetRequestTarget() => RequestTarget.FlowServer;

        protected override string GetBaseUrl(RequestTarget target)
        {
            return Settings.FlowServerAddress;
        }
        
        /// <summary>
        /// Runs after the base class has already thrown for status 0 and 404. An unsuccessful
        /// response throws with RestSharp's error message, a null body throws 500, and otherwise
        /// the body must be a FlowServerResponse&lt;T&gt;.
        /// </summary>
        protected override T ValidateResult<T>(RestResponse result)
        {
            if (!result.IsSuccessful)
            {
                throw new FlowServerCallException(result.StatusCode, result.ErrorMessage, "", result.ResponseUri.ToString());
            }
            if (result.Content == null)
            {
                throw new FlowServerCallException(HttpStatusCode.InternalServerError, "Response is empty", "", result.ResponseUri.ToString());
            }
            var response = Converter.DeserializeObject<FlowServerResponse<T>>(result.Content);
            if (response is { IsSuccess: true })
            {
                return response.Result;
            }

            if (response is { IsFailure: true })
            {
                // A failure keeps its reason, so ConcurrentConflict, for example, becomes 409. The
                // message falls back to the reason name when DetailText is null.
                throw new FlowServerCallException(response.Failure.Reason, response.Failure?.DetailText ?? response.Failure.Reason.ToString(), "", result.ResponseUri.ToString());
            }

            // Reached when the envelope could not be read (the converter swallows parse errors and
            // may return null) or when it set neither flag.
            throw new FlowServerCallException(HttpStatusCode.InternalServerError,"Not able to extract an error message from the response.", "", result.ResponseUri.ToString());
        }

        #endregion Override
    }
}
