/*
 * Maps a FlowServerCallException to a 502 blamed on FlowServer, with the message and Details
 * joined by one space. A null Details adds nothing, so a message "Timeout" becomes "Timeout " with
 * a trailing space.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Checkers
{
    using System;
    using System.Net;
    using Elberix.Flow.Client.Web.ErrorHandling.Enums;
    using Elberix.Flow.Client.Web.ErrorHandling.Exceptions;

    internal class CheckForFlowServerCallException : IErrorChecker
    {
        public void Check(Exception ex)
        {
            if (!(ex is FlowServerCallException))
            {
                return;
            }

            var exception = (FlowServerCallException) ex;

            throw new HttpWebException(exception.Message + " " + exception.Details, (int) HttpStatusCode.BadGateway)
            {
                RootErrorComponent = RootErrorComponent.FlowServer
            };
        }
    }
}
