using System;

namespace ElbeRix.Connector
{
    // This Exception type is allowed to pass over the Connector interface boundary
    // with the stack trace intact.
    public class AuthenticationFailedException : Exception
    {
        /// <summary>
        /// This exception is allowed to cross the connector boundary with its stack trace intact.
        /// </summary>
        public AuthenticationFailedException() {}
        public AuthenticationFailedException (string message) : base (message) { }
        public AuthenticationFailedException (Exception innerException) : base ("Authentication failed", innerException) { }
    }
}
