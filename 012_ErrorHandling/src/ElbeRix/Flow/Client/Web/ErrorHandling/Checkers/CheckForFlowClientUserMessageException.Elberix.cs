/*
 * Maps a FlowClientUserMessageException to an HttpWebException. The inactive-sitting flag gives
 * 403, otherwise the invalid-sitting flag gives 401, otherwise the result is a 502 blamed on
 * FlowServer with a JSON detail built from DetailText and TechnicalInfo. Any other exception type
 * returns silently.
 */
namespace Elberix.Flow.Client.Web.ErrorHandling.Checkers
{
    using System;
    using System.Net;
    using System.Text.Json;
    using Elberix.Flow.Client.Web.ErrorHandling.Enums;
    using Elberix.Flow.Client.Web.ErrorHandling.Exceptions;

    internal class CheckForFlowClientUserMessageException : IErrorChecker
    {
        public void Check(Exception ex)
        {
            if (!(ex is FlowClientUserMessageException))
            {
                return;
            }

            var exception = (FlowClientUserMessageException) ex;
            // This flag is tested before the invalid flag, so an exception with both flags set
            // yields 403. Neither sitting throw sets RootErrorComponent, so it stays Unknown and
            // replaces the caller's errorSource in ErrorHandlingService.
            if (exception.IsInactiveSittingError)
            {
                throw new HttpWebException(exception.Message, (int) HttpStatusCode.Forbidden);
            }

            if (exception.IsInvalidSittingError)
            {
                throw new HttpWebException(exception.Message, (int) HttpStatusCode.Unauthorized);
            }

            var statusMessage = string.IsNullOrWhiteSpace(exception.Message) ? string.Empty : exception.Message;
            // With default System.Text.Json options this gives
            // {"DetailText":"...","TechnicalInfo":"..."}, with empty strings in place of null or
            // blank values. ErrorHandlingService copies it into the response's TechnicalInfo.
            var detailedMessage = JsonSerializer.Serialize(
                new DetailedErrorMessage
                {
                    DetailText = !string.IsNullOrWhiteSpace(exception.DetailText) ? exception.DetailText : string.Empty,
                    TechnicalInfo = !string.IsNullOrWhiteSpace(exception.TechnicalInfo)
                        ? exception.TechnicalInfo
                        : string.Empty
                });

            throw new HttpWebException(statusMessage, (int) HttpStatusCode.BadGateway)
            {
                DetailedMessage = detailedMessage,
                RootErrorComponent = RootErrorComponent.FlowServer
            };
        }
    }
}
