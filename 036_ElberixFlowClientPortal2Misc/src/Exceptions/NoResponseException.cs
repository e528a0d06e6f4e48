/*
 * Raised when a request to the given target got no response. The ErrorResponse carries the numeric
 * status 1 rather than an HTTP code, and a null URI becomes an empty string.
 */
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class NoResponseException : NcException
    {
        private const string Message = "No response from the remote server";
        public NoResponseException(RequestTarget requestTarget, string uri) : base(Message)
        {
            this.ErrorResponse = ErrorResponse.Create(requestTarget, (HttpStatusCode)1, Message, "", uri ?? "");
        }
        
    }
}
