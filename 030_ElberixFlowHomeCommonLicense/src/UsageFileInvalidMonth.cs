/*
 * Reports a usage file with an incorrect month at severity 1, not server-critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class UsageFileInvalidMonth : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Usage file has incorrect month";
        }
    }
}
