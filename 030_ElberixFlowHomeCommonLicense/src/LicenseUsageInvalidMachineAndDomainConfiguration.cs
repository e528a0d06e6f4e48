/*
 * Reports a machine-name and domain configuration error at severity 2. The Obsolete attribute
 * makes the compiler warn wherever this class is still referenced, and IsServerCritical does not
 * list it.
 */
using System;

namespace Elberix.Flow.Home.Common.License
{
    [Obsolete("Configuration with empty domain and empty machine name is now allowed (Azure problems)")]
    public class LicenseUsageInvalidMachineAndDomainConfiguration : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License configuration error for machine name and domain";
        }
    }
}
