/*
 * Signals a 403 Forbidden raised by Portal2 itself, with the caller's message and empty technical
 * info and URI.
 */
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class NcForbiddenException : NcException
    {
        public NcForbiddenException(string message) : base(message)
        {
            this.ErrorResponse = ErrorResponse.Create(RequestTarget.Portal2, HttpStatusCode.Forbidden, message, "", "");
        }
    }
}
