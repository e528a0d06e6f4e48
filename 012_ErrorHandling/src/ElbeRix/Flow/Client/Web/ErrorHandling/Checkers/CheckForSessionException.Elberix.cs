/*
 * Maps a SessionException by level: InvalidSitting becomes 401 and InactiveSitting 403, both
 * blamed on FlowServer. The message is the exception's own, which SessionException fills with a
 * default text when none is given. A level matching neither branch returns without throwing, so
 * ErrorHandlingService treats it as unexpected.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Checkers
{
    using System;
    using System.Net;
    using Elberix.Flow.Client.Web.ErrorHandling.Enums;
    using Elberix.Flow.Client.Web.ErrorHandling.Exceptions;

    internal class CheckForSessionException : IErrorChecker
    {
        public void Check(Exception ex)
        {
            if (!(ex is SessionException))
            {
                return;
            }

            var exception = (SessionException) ex;

            if (exception.Level == SessionExceptionLevel.InvalidSitting)
            {
                throw new HttpWebException(ex.Message, (int) HttpStatusCode.Unauthorized)
                {
                    RootErrorComponent = RootErrorComponent.FlowServer
                };
            }

            if (exception.Level == SessionExceptionLevel.InactiveSitting)
            {
                throw new HttpWebException(ex.Message, (int) HttpStatusCode.Forbidden)
                {
                    RootErrorComponent = RootErrorComponent.FlowServer
                };
            }
        }
    }
}
