/*
 * Reports that both certificate contents and rejection reason came back empty, at severity 2,
 * outside IsServerCritical's list.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageEmptyCertificateContentsAndRejectionReason : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "Empty license certificate contents and rejection reason";
        }
    }
}
