/*
 * Turns any exception into an ErrorResponse by passing it through a fixed list of checkers. Each
 * checker ignores exceptions it does not recognize and throws an HttpWebException for one it does.
 * The first checker that throws ends the loop, and its status, component and detailed message
 * replace the defaults. If no checker throws, the response keeps 500, the caller's errorSource and
 * the message prefixed with "Unexpected error: ".
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Services
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using Elberix.Flow.Client.Web.ErrorHandling.Checkers;
    using Elberix.Flow.Client.Web.ErrorHandling.Enums;
    using Elberix.Flow.Client.Web.ErrorHandling.Exceptions;

    public class ErrorHandlingService : IErrorHandlingService
    {
        public ErrorResponse CreateErrorResponse(RootErrorComponent errorSource, Exception ex)
        {
            var isExceptionHandled = false;
            var errorCode = HttpStatusCode.InternalServerError;
            // ex must not be null, because its message is read before any checker runs. The
            // message is kept even when a checker maps the exception, so the HttpWebException's
            // own message is not used.
            var message = ex.Message;
            var details = string.Empty;

            var errorCheckers = new List<IErrorChecker>
            {
                new CheckForAggregateException(),
                new CheckForFlowClientUserMessageException(),
                new CheckForHttpWebException(),
                new CheckForProgrammerSanityException(),
                new CheckForSessionException(),
                new CheckForFlowServerCallException(),
                new CheckForPortal2SessionServiceCallException()
            };

            try
            {
                // Loop all errorCheckers to find known exceptions
                foreach (var errorChecker in errorCheckers)
                {
                    errorChecker.Check(ex);
                }
            }
            catch (HttpWebException e)
            {
                // Only the user-message checker sets a detailed message, or an HttpWebException
                // rethrown as it came; otherwise details stays empty.
                if (!string.IsNullOrWhiteSpace(e.DetailedMessage))
                {
                    details = e.DetailedMessage;
                }

                // overrides errorSource argument
                errorSource = e.RootErrorComponent;
                // Cast back to the enum; the value is always one of HttpWebException's listed
                // codes.
                errorCode = (HttpStatusCode)e.HttpStatusCode;
                isExceptionHandled = true;
            }
            
            if (!isExceptionHandled)
            {
                message = "Unexpected error: " + message;
            }

            // The null checks guard against a null exception message, turning it into an empty
            // DetailedText.
            return new ErrorResponse
            {
                ErrorCode = errorCode,
                RootComponent = errorSource,
                DetailedText = message ?? "",
                TechnicalInfo = details ?? ""
            };
        }
    }
}
