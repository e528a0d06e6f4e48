/*
 * Signals that the current user may not display a page, as a 403 from Portal2 with a fixed message
 * and empty technical info and URI.
 */
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class PageAuthorizationException : NcException
    {
        private const string Message = "You have no permission to display this page";
        public PageAuthorizationException() : base(Message)
        {
            this.ErrorResponse = ErrorResponse.Create(RequestTarget.Portal2, HttpStatusCode.Forbidden, Message, "", "");
        }
    }
}
