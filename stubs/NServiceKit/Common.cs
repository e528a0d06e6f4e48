// Stand-in for NServiceKit (not served here): results and errors a service returns or throws.
using System.Net;
using NServiceKit.ServiceInterface.ServiceModel;
using NServiceKit.Validation;

namespace NServiceKit.Common.Web
{
    /// <summary>A service result with its own status, description, content type and headers.</summary>
    public class HttpResult
    {
        public HttpResult()
        {
            StatusCode = HttpStatusCode.OK;
        }

        public HttpResult(HttpStatusCode statusCode) : this()
        {
            StatusCode = statusCode;
        }

        public HttpResult(HttpStatusCode statusCode, string statusDescription) : this(statusCode)
        {
            StatusDescription = statusDescription;
        }

        public HttpResult(object response) : this(response, null)
        {
        }

        public HttpResult(object response, string contentType) : this()
        {
            Response = response;
            ContentType = contentType;
        }

        public HttpResult(object response, HttpStatusCode statusCode) : this(response, null)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// The host in this stub never writes this description to the response; ServiceStack sends
        /// it as the response's status description.
        /// </summary>
        public string StatusDescription { get; set; }

        public object Response { get; set; }

        public string ContentType { get; set; }

        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        /// <summary>The redirect address: the Location header.</summary>
        public string Location
        {
            get { return Headers.TryGetValue("Location", out var location) ? location : null; }
            set { Headers["Location"] = value; }
        }
    }

    /// <summary>Thrown (or returned) to answer with an error status and a response DTO.</summary>
    public class HttpError : Exception
    {
        public HttpError(HttpStatusCode statusCode, string errorMessage) : this(null, statusCode, statusCode.ToString(), errorMessage)
        {
        }

        public HttpError(object responseDto, HttpStatusCode statusCode, string errorCode, string errorMessage) : base(errorMessage ?? errorCode)
        {
            Response = responseDto;
            StatusCode = statusCode;
            ErrorCode = errorCode;
        }

        public static HttpError NotFound(string message) => new HttpError(HttpStatusCode.NotFound, message);

        public HttpStatusCode StatusCode { get; set; }

        public string ErrorCode { get; set; }

        public object Response { get; set; }
    }
}

namespace NServiceKit.Common.Utils
{
    public static class ResponseStatusUtils
    {
        public static ResponseStatus CreateResponseStatus(string errorCode, string errorMessage, IEnumerable<ValidationErrorField> validationErrors)
        {
            return new ResponseStatus
            {
                ErrorCode = errorCode,
                Message = errorMessage,
                Errors = validationErrors?.Select(e => new ResponseError { ErrorCode = e.ErrorCode, FieldName = e.FieldName, Message = e.ErrorMessage }).ToList()
            };
        }
    }
}
