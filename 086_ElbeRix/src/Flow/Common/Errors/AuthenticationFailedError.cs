/*
 * Carries an authentication failure as a serializable error. It copies the credential list from
 * the exception, so FlowError.ToException can rebuild an AuthenticationFailedException from it.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Exceptions;

namespace ElbeRix.Flow.Common.Errors
{
    public class AuthenticationFailedError : FlowError
    {
        [Obsolete("Only for serialization", true)]
        public AuthenticationFailedError()
        {

        }

        public AuthenticationFailedError(AuthenticationFailedException ex)
            : base(ex)
        {
            Credentials = ex.Credentials;
        }

        public List<Credential> Credentials { get; set; }
    }
}
