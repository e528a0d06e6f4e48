/*
 * Reports that no license Id could be derived from the usage file, at severity 1, not
 * server-critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class UsageFileInvalidLicenseId : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to calculate license Id from usage file";
        }
    }
}
