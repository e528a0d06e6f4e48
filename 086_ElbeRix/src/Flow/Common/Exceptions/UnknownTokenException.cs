/*
 * Flow exception for an unknown session token. Unlike InvalidSessionException, it keeps the Guid
 * only inside the message text.
 */
using System;
using ElbeRix.Flow.Errors;

namespace ElbeRix.Flow.Common.Exceptions
{
    public class UnknownTokenException : FlowException
    {
        public UnknownTokenException(Guid token) : base(string.Format("Unknown session with token '{0}'", token)) { }
        public UnknownTokenException(UnknownTokenError error) : base(error) { }
    }
}
