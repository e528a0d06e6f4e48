/*
 * Not-found exception for a missing Portal2 page. One fixed message serves as both the exception
 * message and the ErrorResponse detail, with empty technical info and URI.
 */
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class PortalPageNotFoundException : NcException
    {
        private static readonly string message = "The page you are trying to access doesn't exist"; 
        
        public PortalPageNotFoundException() : base(message)
        {
            ErrorResponse = ErrorResponse.Create(RequestTarget.Portal2, HttpStatusCode.NotFound, message, "", "");
        }
    }
}
