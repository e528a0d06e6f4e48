/*
 * Reports a license file that could not be loaded, at severity 1 but critical under
 * IsServerCritical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseFileReadError : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to load license file";
        }
    }
}
