/*
 * Flow exception for license failures, built either from a message or from an InvalidLicenseError.
 */
using ElbeRix.Flow.Common.Errors;

namespace ElbeRix.Flow.Common.Exceptions
{
    public class InvalidLicenseException : FlowException
    {
        public InvalidLicenseException(string message) : base(message) {}
        public InvalidLicenseException(InvalidLicenseError error) : base(error) {}
    }
}
