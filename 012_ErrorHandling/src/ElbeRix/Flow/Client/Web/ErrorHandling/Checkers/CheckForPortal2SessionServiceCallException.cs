/*
 * Turns a Portal2SessionServiceCallException, as thrown by ResponseValidator, into an
 * HttpWebException that reuses its ErrorResponse. DetailedText becomes the message, ErrorCode the
 * status (500 if it is not a listed code) and RootComponent the blamed component.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Checkers
{
    using System;
    using Elberix.Flow.Client.Web.ErrorHandling.Exceptions;

    internal class CheckForPortal2SessionServiceCallException : IErrorChecker
    {
        public void Check(Exception ex)
        {
            if (!(ex is Portal2SessionServiceCallException))
            {
                return;
            }

            var exception = (Portal2SessionServiceCallException) ex;

            throw new HttpWebException(exception.Details.DetailedText, (int) exception.Details.ErrorCode)
            {
                RootErrorComponent = exception.Details.RootComponent
            };
        }
    }
}
