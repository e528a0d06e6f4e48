/*
 * Exception raised when API access is denied, carrying a fixed authorization message.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Misc.Exceptions
{
    public class AuthorizationException : Exception
    {
        public AuthorizationException() : base("You are not authorized to use api")
        {
        }
    }
}
