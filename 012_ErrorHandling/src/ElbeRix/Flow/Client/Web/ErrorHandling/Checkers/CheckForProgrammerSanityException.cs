/*
 * Turns a ProgrammerSanityException into a 502 HttpWebException attributed to the flow server,
 * carrying the original message; other exceptions return without effect.
 */
using System;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Web.ErrorHandling.Checkers
{
    public class CheckForProgrammerSanityException : IErrorChecker
    {
        #region IErrorChecker Members

        public void Check(Exception ex)
        {
            var programmerSanityException = ex as ProgrammerSanityException;
            if (programmerSanityException == null)
            {
                return;
            }

            // ex and programmerSanityException are the same object, so ex.Message is the sanity
            // exception's own message.
            throw new HttpWebException(ex.Message, 502)
                {RootErrorComponent = RootErrorComponent.FlowServer};
        }

        #endregion
    }
}
