/*
 * Signals a missing connector; CheckForConnectorNotFoundException maps it to a 502
 * HttpWebException.
 */
using System;

namespace ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions
{
    public class ConnectorNotFoundException : Exception
    {
        #region Ctor

        public ConnectorNotFoundException(string message) : base(message)
        {
        }

        #endregion

    }
}
