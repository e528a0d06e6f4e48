/*
 * Reports an invalid license machine name at severity 2; IsServerCritical lists it as critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageInvalidMachineName : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License machine name is invalid";
        }
    }
}
