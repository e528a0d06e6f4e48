/*
 * Reports a usage file with an incorrect year at severity 1, not server-critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class UsageFileInvalidYear : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Usage file has incorrect year";
        }
    }
}
