/*
 * Maps a FlowServerCallException to an ErrorResponse. The HTTP status depends on the failure
 * reason the exception carries, the root component is always FlowServer, and the exception message
 * becomes the detail text. Any other exception gets null, which lets ErrorHandlingService try its
 * next checker.
 */
using System;
using System.Net;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Enums;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Exceptions;
using Elberix.Flow.Client.Portal2.Services.ErrorHandling.Services;
using Elberix.Flow.Client.Portal2.Server.Communication.Failures;

namespace Elberix.Flow.Client.Portal2.Services.ErrorHandling.Checkers
{
    public class FlowServerCallChecker : IErrorChecker
    {
        public ErrorResponse Check(Exception ex)
        {
            // A null result means "not handled here", and ErrorHandlingService filters those out.
            // A null ex also fails the type test and gets null.
            if (!(ex is FlowServerCallException))
            {
                return null;
            }
            switch (((FlowServerCallException)ex).FlowServerFailureReason)
            {
                // A concurrent conflict becomes 409 Conflict, and a failed authorization becomes
                // 401 Unauthorized.
                case FlowServerFailureReason.ConcurrentConflict:
                    return new ErrorResponse()
                    {
                        ErrorCode = HttpStatusCode.Conflict,
                        RootComponent = RootErrorComponent.FlowServer,
                        DetailedText = ex.Message
                    };
                case FlowServerFailureReason.AuthorizationFailed:
                    return new ErrorResponse()
                    {
                        ErrorCode = HttpStatusCode.Unauthorized,
                        RootComponent = RootErrorComponent.FlowServer,
                        DetailedText = ex.Message
                    };
                // Any reason other than the two above is reported as 502 Bad Gateway, with the
                // same component and text.
                default:
                    return new ErrorResponse()
                    {
                        RootComponent = RootErrorComponent.FlowServer,
                        ErrorCode = HttpStatusCode.BadGateway,
                        DetailedText = ex.Message
                    };
            }
        }
    }
}
