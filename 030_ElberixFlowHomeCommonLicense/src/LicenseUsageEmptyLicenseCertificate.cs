/*
 * Reports an empty license certificate at severity 2, though IsServerCritical does not count it
 * critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageEmptyLicenseCertificate : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "Empty license certificate";
        }
    }
}
