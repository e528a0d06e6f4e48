/*
 * Reports an empty certificate usage state at severity 2; IsServerCritical does not list it.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageEmptyCertificateUsageState : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "Empty certificate usage state";
        }
    }
}
