/*
 * Reports a corrupted usage file at severity 2; unlike LicenseFileCorrupted, it is not
 * server-critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class UsageFileCorrupted : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "Usage file is corrupted";
        }
    }
}
