/*
 * Serializable counterpart of UnknownUserException that keeps the unknown user name next to the
 * base fields, so the rebuilt exception reports the same User.
 */
using System;
using ElbeRix.Flow.Common.Exceptions;

namespace ElbeRix.Flow.Common.Errors
{
    public class UnknownUserError : FlowError
    {
        public String User { get; set; }

        [Obsolete("Only for serialization", true)]
        public UnknownUserError()
        {

        }

        public UnknownUserError(UnknownUserException ex)
            : base(ex)
        {
            this.User = ex.User;
        }
    }
}
