/*
 * Maps a ConnectorNotFoundException to a 502 HttpWebException that names the flow server as root
 * component and keeps the original message.
 */
using System;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions;

namespace ElbeRix.Flow.Client.Web.ErrorHandling.Checkers
{
    public class CheckForConnectorNotFoundException : IErrorChecker
    {
        #region IErrorChecker Members

        public void Check(Exception ex)
        {
            var connectorNotFoundException = ex as ConnectorNotFoundException;
            // A failed cast yields null, so this also returns quietly for any other exception type
            // or a null argument.
            if (connectorNotFoundException == null)
            {
                return;
            }

            throw new HttpWebException(connectorNotFoundException.Message, 502)
                {RootErrorComponent = RootErrorComponent.FlowServer};
        }

        #endregion
    }
}
