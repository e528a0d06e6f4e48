/*
 * Reports a usage file with too few license usage measurements, at severity 1, not
 * server-critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class UsageFileNotEnoughLicenseUsage : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Usage file doesn't contain enough license usage measurements";
        }
    }
}
