/*
 * Talks to the Portal2 session service at Settings.Portal2SessionServiceAddress. Unlike the Flow
 * Server client, successful bodies are plain T with no envelope, and error bodies carry a nested
 * JSON message that names the failing component.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;
using Elberix.Flow.Client.Portal2.Misc.Exceptions;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using RestSharp;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;

namespace Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations
{
    public class SessionServiceRestClient : NcRestClient, ISessionServiceRestClient
    {
        #region Constructors

        public SessionServiceRestClient(ISettings settings, INcJsonConverter converter, IApiMessageService apiMessageService, RestClient restClient)
            : base(settings, converter, apiMessageService, restClient)
        {
        }

        #endregion Constructors

        #region Override

        protected override RequestTarget SetRequestTarget() => RequestTarget.Portal2SessionService;

        protected override string GetBaseUrl(RequestTarget target)
        {
            return Settings.Portal2SessionServiceAddress;
        }

        protected override T ValidateResult<T>(RestResponse result)
        {
            // Only a 204 may have an empty body. A 200 with no content, for example, throws 500
            // "Response is empty".
            if (result.StatusCode != HttpStatusCode.NoContent && string.IsNullOrEmpty(result.Content))
            {
                throw new Portal2SessionServiceCallException(RequestTarget.Portal2SessionService, HttpStatusCode.InternalServerError, "Response is empty", "", result.ResponseUri.ToString());
            }

            if (result.IsSuccessful)
            {
                // For a 204, the empty content makes the converter return default.
                return Converter.DeserializeObject<T>(result.Content);
            }

            // The error body is an ErrorContainer whose ResponseStatus.Message is itself a JSON
            // string holding a Message, hence the second deserialization.
            var response = Converter.DeserializeObject<ErrorContainer>(result.Content);
            if (response != null)
            {
                var message = Converter.DeserializeObject<Message>(response.ResponseStatus.Message);
                // The message's RootComponent becomes the target, and its numeric ErrorCode is
                // cast directly to HttpStatusCode.
                throw new Portal2SessionServiceCallException(message.RootComponent, (HttpStatusCode)message.ErrorCode, message.DetailedText, message.TechnicalInfo, result.ResponseUri.ToString());
            }

            // The fallback keeps the raw body as the technical info.
            throw new Portal2SessionServiceCallException(RequestTarget.Portal2SessionService, HttpStatusCode.InternalServerError, "Not able to extract an error message from the response.", result.Content, result.ResponseUri.ToString());
        }

        #endregion Override
    }
}
