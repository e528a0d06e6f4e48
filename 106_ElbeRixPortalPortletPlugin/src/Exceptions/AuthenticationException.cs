/*
 * Defines an exception that reports an invalid session token with a fixed message.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.Exceptions
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException():base("Session Token is invalid")
        {

        }

    }
}
