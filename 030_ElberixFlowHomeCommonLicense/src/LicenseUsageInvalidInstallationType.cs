/*
 * Reports an invalid license installation type at severity 2; IsServerCritical does not list it.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageInvalidInstallationType : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License installation type is invalid";
        }
    }
}
