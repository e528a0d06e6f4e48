/*
 * Reports a usage file that could not be loaded, at severity 1, not server-critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class UsageFileReadError : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to load usage file";
        }
    }
}
