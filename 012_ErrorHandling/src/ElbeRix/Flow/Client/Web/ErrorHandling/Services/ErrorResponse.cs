/*
 * Result of CreateErrorResponse, and also the JSON shape ResponseValidator reads from a failed
 * response's status description.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Services
{
    using System.Net;
    using Elberix.Flow.Client.Web.ErrorHandling.Enums;

    public class ErrorResponse
    {
        public RootErrorComponent RootComponent { get; set; }
        public string DetailedText { get; set; }
        public string TechnicalInfo { get; set; }
        public HttpStatusCode ErrorCode { get; set; }
    }
}
