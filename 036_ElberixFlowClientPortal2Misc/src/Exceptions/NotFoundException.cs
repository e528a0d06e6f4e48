/*
 * Reports a 404 for the given target with a fixed message. NcRestClient throws it for any NotFound
 * response before subclass validation, and a null URI becomes an empty string.
 */
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class NotFoundException : NcException
    {
        private const string Message = "Requested resource does not exist on the server";
        public NotFoundException(RequestTarget requestTarget, string uri) : base(Message)
        {
            this.ErrorResponse = ErrorResponse.Create(requestTarget, HttpStatusCode.NotFound, Message, "", uri ?? "");
        }
        
    }
}
