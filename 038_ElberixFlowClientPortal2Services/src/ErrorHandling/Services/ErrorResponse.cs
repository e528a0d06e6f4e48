/*
 * Error payload built by the checkers and ResponseValidator; in this code TechnicalInfo is set
 * only from a parsed REST error body.
 */
using System.Net;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Enums;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services
{
    public class ErrorResponse
    {
        public RootErrorComponent RootComponent { get; set; }

        public string DetailedText { get; set; }

        public string TechnicalInfo { get; set; }

        public HttpStatusCode ErrorCode { get; set; }
    }
}
