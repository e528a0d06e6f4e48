/*
 * Wraps any exception as a Portal2 500. Exception.Message keeps the outer message, while the
 * ErrorResponse shows the inner exception's message whenever there is one.
 */
using System;
using System.Net;
using Elberix.Flow.Client.Portal2.Misc.Enums;
using Elberix.Flow.Client.Portal2.Misc.ErrorHandling;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class PortalException : NcException
    {
        public PortalException (Exception ex) : base(ex.Message)
        {
            ErrorResponse = ErrorResponse.Create(RequestTarget.Portal2, HttpStatusCode.InternalServerError, ex.InnerException != null ? ex.InnerException.Message : ex.Message, "", "");
        }
    }
}
