/*
 * Carries a session service error with target, status and texts passed through unchanged, so
 * SessionServiceRestClient can report the component and code named in the error body.
 */
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class Portal2SessionServiceCallException : NcException
    {
        public Portal2SessionServiceCallException(RequestTarget target, HttpStatusCode status, string message, string technicalInfo, string uri) : base(message)
        {
            this.ErrorResponse = ErrorResponse.Create(target, status, message, technicalInfo, uri);
        }
    }
}
