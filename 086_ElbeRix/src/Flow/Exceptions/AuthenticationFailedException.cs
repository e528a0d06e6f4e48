/*
 * Reports failed authentication together with the credentials that were tried, built either from
 * those credentials directly or from an AuthenticationFailedError.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Common;
using ElbeRix.Flow.Common.Errors;
using ElbeRix.Flow.Common.Exceptions;

namespace ElbeRix.Flow.Exceptions
{
	public class AuthenticationFailedException : FlowException
    {
		public List<Credential> Credentials
		{
            get;
			private set;
		}

        public AuthenticationFailedException(IEnumerable<Credential> failedCredentials)
            :base("Authentication failed.")
        {
			// ToList copies the sequence right away, so later changes to the caller's enumerable
			// do not show up here.
			Credentials = failedCredentials.ToList();
        }

        public AuthenticationFailedException(AuthenticationFailedError error)
            : base(error)
        {
            Credentials = error.Credentials;
        }
    }
}
