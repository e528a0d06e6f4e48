/*
 * Wraps an ErrorResponse and uses its DetailedText as the message. errorResponse must not be null,
 * because it is read in the base call.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Exceptions
{
    using System;
    using Elberix.Flow.Client.Web.ErrorHandling.Services;

    public class Portal2SessionServiceCallException : Exception
    {
        public ErrorResponse Details { get; set; }

        public Portal2SessionServiceCallException(ErrorResponse errorResponse) : base(errorResponse.DetailedText)
        {
            Details = errorResponse;
        }
    }
}
