/*
 * Flow exception for an unknown user name, which it keeps in User. For the user "guest" the
 * message reads Unknown user name 'guest'.
 */
using System;
using ElbeRix.Flow.Common.Errors;

namespace ElbeRix.Flow.Common.Exceptions
{
    public class UnknownUserException : FlowException
    {
        public String User { get; private set; }

        public UnknownUserException(String user) : base(String.Format("Unknown user name '{0}'.", user))
        {
            User = user;
        }

        public UnknownUserException(UnknownUserError error) : base(error)
        {
            User = error.User;
        }
    }
}
