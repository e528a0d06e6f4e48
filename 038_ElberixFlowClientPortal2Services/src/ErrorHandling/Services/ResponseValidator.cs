/*
 * Unwraps server responses for callers: success returns the result, and failure throws an
 * exception that an error checker later turns into an ErrorResponse. Flow server failures become
 * FlowServerCallException, and failed RestSharp calls become Portal2SessionServiceCallException. A
 * failed REST body is parsed in two layers: first as an ErrorContainer, then its
 * ResponseStatus.Message string is parsed again as a Message. Message and ResponseStatus describe
 * those two layers.
 */
using System;
using System.Net;
using Elberix.Flow.Client.Portal2.Server.Communication;
using RestSharp;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Enums;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Exceptions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using static Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services.ErrorHandlingService;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services
{
    public class Message
    {
        /// <summary>
        /// Cast directly to RootErrorComponent, so 0 becomes Portal2, 1 Portal2SessionService and 2
        /// FlowServer.
        /// </summary>
        public long RootComponent { get; set; }

        public string Reason { get; set; }

        public string DetailedText { get; set; }

        public string TechnicalInfo { get; set; }

        /// <summary>
        /// Cast directly to HttpStatusCode; for example, 404 becomes NotFound.
        /// </summary>
        public long ErrorCode { get; set; }
    }

    public class ResponseStatus
    {

        public string ErrorCode { get; set; }

        /// <summary>
        /// Holds a Message serialized as a JSON string, which Check deserializes a second time.
        /// </summary>
        public string Message { get; set; }

        public Object StackTrace { get; set; }

        public Object[] Errors { get; set; }
    }


    public class ResponseValidator : IResponseValidator
    {
        private readonly INcJsonConverter converter;


        public ResponseValidator(INcJsonConverter converter)
        {
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public T Check<T>(FlowServerResponse<T> response)
        {

            if (!response.IsFailure)
            {
                return response.Result;
            }

            var failureReason = response.Failure.Reason;
            // When the failure has no detail text, the enum name of the reason is used as the
            // message instead.
            var detailedText = response.Failure?.DetailText ?? response.Failure.Reason.ToString();

            throw new FlowServerCallException(failureReason, detailedText);
        }

        public T Check<T>(RestResponse response)
        {
            if (response.IsSuccessful)
            {
                return converter.DeserializeObject<T>(response.Content);
            }
            ErrorResponse errorResponse;
            // Any exception while parsing, such as a non-JSON body or a missing ResponseStatus,
            // falls through to the catch, which builds the response from the transport result
            // instead.
            try
            {
                ErrorContainer containerObject = converter.DeserializeObject<ErrorContainer>(response.Content);
                Message responseObject = converter.DeserializeObject<Message>(containerObject.ResponseStatus.Message);
                errorResponse = new ErrorResponse()
                {
                    DetailedText = responseObject.DetailedText,
                    ErrorCode = (HttpStatusCode)responseObject.ErrorCode,
                    RootComponent = (RootErrorComponent)responseObject.RootComponent,
                    TechnicalInfo = responseObject.TechnicalInfo
                };
            }
            catch
            {
                // RestSharp reports StatusCode 0 when no HTTP response arrived. That case is
                // reported as 400 with a fixed text about the session service URL.
                if (response.StatusCode == 0)
                {
                    errorResponse = new ErrorResponse()
                    {
                        ErrorCode = HttpStatusCode.BadRequest,
                        DetailedText = "Invalid session service URL in Portal 2 API.",
                        RootComponent = RootErrorComponent.Portal2SessionService
                    };
                }
                else
                {
                    errorResponse = new ErrorResponse()
                    {
                        ErrorCode = response.StatusCode,
                        DetailedText = response.ErrorMessage,
                        RootComponent = RootErrorComponent.Portal2SessionService
                    };
                }
            }
            // Reached only on failure; the exception carries errorResponse to
            // Portal2SessionServiceCallChecker.
            throw new Portal2SessionServiceCallException(errorResponse);
        }



        /// <summary>
        /// Works like Check&lt;T&gt;, but returns the raw content on success. Its catch has no
        /// special case for status 0, so a failed connection yields ErrorCode 0.
        /// </summary>
        public string Check(RestResponse response)
        {
            if (response.IsSuccessful)
            {
                return response.Content;
            }
            ErrorResponse errorResponse;
            try
            {
                ErrorContainer responseObject = converter.DeserializeObject<ErrorContainer>(response.Content);
                Message responseStatus = converter.DeserializeObject<Message>(responseObject.ResponseStatus.Message);
                errorResponse = new ErrorResponse()
                {
                    DetailedText = responseStatus.DetailedText,
                    ErrorCode = (HttpStatusCode)responseStatus.ErrorCode,
                    RootComponent = (RootErrorComponent)responseStatus.RootComponent,
                    TechnicalInfo = responseStatus.TechnicalInfo
                };

            }
            catch
            {
                errorResponse = new ErrorResponse()
                {
                    ErrorCode = response.StatusCode,
                    DetailedText = response.ErrorMessage,
                    RootComponent = RootErrorComponent.Portal2SessionService
                };
            }
            throw new Portal2SessionServiceCallException(errorResponse);
        }
    }
}
