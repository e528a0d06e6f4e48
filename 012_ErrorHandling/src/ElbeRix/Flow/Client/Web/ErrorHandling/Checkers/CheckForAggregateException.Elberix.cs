/*
 * Converts any AggregateException into a 500 HttpWebException blamed on FlowServer. It uses the
 * message of its InnerException, the first wrapped exception, when there is one. Because this
 * checker runs first in ErrorHandlingService, a wrapped SessionException also ends up as 500.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Checkers
{
    using System;
    using System.Net;
    using Elberix.Flow.Client.Web.ErrorHandling.Enums;
    using Elberix.Flow.Client.Web.ErrorHandling.Exceptions;

    internal class CheckForAggregateException : IErrorChecker
    {
        public void Check(Exception ex)
        {
            if (!(ex is AggregateException))
            {
                return;
            }

            throw new HttpWebException(ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                (int) HttpStatusCode.InternalServerError)
            {
                RootErrorComponent = RootErrorComponent.FlowServer
            };
        }
    }
}
