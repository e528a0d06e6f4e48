/*
 * Maps a PortalCallException to a 502 HttpWebException that keeps its message and names the flow
 * server as root component; any other exception, or null, returns without effect.
 */
using System;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions;

namespace ElbeRix.Flow.Client.Web.ErrorHandling.Checkers
{
    public class CheckForPortalCallException : IErrorChecker
    {
        #region IErrorChecker Members

        public void Check(Exception ex)
        {
            var portalCallException = ex as PortalCallException;
            if (portalCallException == null)
            {
                return;
            }

            throw new HttpWebException(portalCallException.Message, 502)
                {RootErrorComponent = RootErrorComponent.FlowServer};
        }

        #endregion
    }
}
