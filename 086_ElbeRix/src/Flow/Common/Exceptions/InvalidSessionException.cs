/*
 * Flow exception for a rejected session token. It keeps the Guid in Token, whether it is built
 * directly or from an InvalidSessionError.
 */
using System;
using ElbeRix.Flow.Common.Errors;

namespace ElbeRix.Flow.Common.Exceptions
{
    public class InvalidSessionException : FlowException
    {
        public Guid Token { get; private set; }

        public InvalidSessionException(Guid token) : base(string.Format("The session token {0} is invalid.", token))
        {
            Token = token;
        }

        public InvalidSessionException(InvalidSessionError error) : base(error)
        {
            Token = error.Token;
        }
    }
}
