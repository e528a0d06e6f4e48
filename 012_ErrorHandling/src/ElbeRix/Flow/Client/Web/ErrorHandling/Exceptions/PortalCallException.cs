/*
 * Signals a failed portal call; CheckForPortalCallException maps it to a 502 HttpWebException.
 */
using System;

namespace ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions
{
    public class PortalCallException : Exception
    {
        #region Ctor

        public PortalCallException(string message) : base(message)
        {
        }

        #endregion

    }
}
