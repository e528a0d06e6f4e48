/*
 * Turns a Flow Server failure into an exception whose ErrorResponse is tagged with
 * RequestTarget.FlowServer. One constructor takes an HTTP status directly, and the other first
 * maps a FlowServerFailureReason to a status.
 */
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;
using Elberix.Flow.Client.Portal2.Server.Communication.Failures;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class FlowServerCallException : NcException
    {
        public FlowServerCallException(HttpStatusCode status, string message, string technicalInfo, string uri) : base(message)
        {
            this.ErrorResponse = ErrorResponse.Create(RequestTarget.FlowServer, status, message, technicalInfo, uri);
        }

        public FlowServerCallException(FlowServerFailureReason flowServerFailureReason, string message, string technicalInfo, string uri) : base(message)
        {
            // Only two reasons get their own status: ConcurrentConflict becomes 409 Conflict and
            // AuthorizationFailed becomes 401 Unauthorized. Every other reason stays 500 Internal
            // Server Error.
            HttpStatusCode status = HttpStatusCode.InternalServerError;
            switch (flowServerFailureReason)
            {
                case FlowServerFailureReason.ConcurrentConflict: 
                    status = HttpStatusCode.Conflict; 
                    break;
                case FlowServerFailureReason.AuthorizationFailed: 
                    status = HttpStatusCode.Unauthorized; 
                    break;
            }
            this.ErrorResponse = ErrorResponse.Create(RequestTarget.FlowServer, status, message, technicalInfo, uri);
        }
    }
}
