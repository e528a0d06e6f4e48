/*
 * Converts a FlowClientUserMessageException into an HttpWebException whose status comes from its
 * sitting flags: 409 for an inactive sitting, 401 for an invalid one, otherwise 502 for the flow
 * server with a JSON detail payload; other exceptions return without effect.
 */
using System;
using Newtonsoft.Json;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions;

namespace ElbeRix.Flow.Client.Web.ErrorHandling.Checkers
{
    public class CheckForFlowClientUserMessageException : IErrorChecker
    {
        #region IErrorChecker Members
        public void Check(Exception ex)
        {
            var flowClientUserMessageException = ex as FlowClientUserMessageException;
            if (flowClientUserMessageException == null)
            {
                return;
            }

            // A blank or whitespace message becomes an empty string, but only the 502 path uses
            // msg; the two sitting branches pass the raw message.
            var msg = string.IsNullOrWhiteSpace(flowClientUserMessageException.Message)
                ? string.Empty
                : flowClientUserMessageException.Message;

            // Inactive is tested first, so an exception flagged both inactive and invalid yields
            // 409.
            if (flowClientUserMessageException.IsInactiveSittingError)
            {
                throw new HttpWebException(flowClientUserMessageException.Message, 409);
            }

            if (flowClientUserMessageException.IsInvalidSittingError)
            {
                throw new HttpWebException(flowClientUserMessageException.Message, 401);
            }

            // Blank values become empty strings, e.g. {"DetailText":"","TechnicalInfo":"x"}.
            var errorMsg = JsonConvert.SerializeObject(new DetailedErrorMessage()
            {
                DetailText = !string.IsNullOrWhiteSpace(flowClientUserMessageException.DetailText) ? flowClientUserMessageException.DetailText : string.Empty,
                TechnicalInfo = !string.IsNullOrWhiteSpace(flowClientUserMessageException.TechnicalInfo) ? flowClientUserMessageException.TechnicalInfo : string.Empty
            });

            throw new HttpWebException(msg, 502)
            {
                DetailedMessage = errorMsg,
                RootErrorComponent = RootErrorComponent.FlowServer
            };
        }

        #endregion
    }
}
