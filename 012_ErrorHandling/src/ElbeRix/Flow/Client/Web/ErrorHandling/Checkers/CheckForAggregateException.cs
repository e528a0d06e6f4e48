/*
 * Turns an AggregateException into a 500 HttpWebException attributed to the flow server; any other
 * exception returns without effect.
 */
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions;
using System;

namespace ElbeRix.Flow.Client.Web.ErrorHandling.Checkers
{
    public class CheckForAggregateException : IErrorChecker
    {
        #region IErrorChecker Members

        public void Check(Exception ex)
        {
            if (!(ex is AggregateException))
            {
                return;
            }

            // Uses the first inner exception's message when there is one, otherwise the
            // aggregate's own message.
            throw new HttpWebException(ex.InnerException != null ? ex.InnerException.Message : ex.Message, 500)
                {RootErrorComponent = RootErrorComponent.FlowServer};
        }

        #endregion
    }
}
