/*
 * Reports an invalid license domain name at severity 2; IsServerCritical lists it as critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageInvalidDomain : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License domain name is invalid";
        }
    }
}
