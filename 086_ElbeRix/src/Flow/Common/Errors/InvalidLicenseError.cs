/*
 * Serializable counterpart of InvalidLicenseException, with no fields beyond the base message,
 * stack trace and inner error chain.
 */
using System;
using ElbeRix.Flow.Common.Exceptions;

namespace ElbeRix.Flow.Common.Errors
{
    public class InvalidLicenseError : FlowError
    {
        [Obsolete("Only for serialization", true)]
        public InvalidLicenseError()
        {
            
        }

        public InvalidLicenseError(InvalidLicenseException ex)
            : base(ex)
        {
        }
    }
}
