/*
 * Reports an invalid Flow Server address in the license at severity 2; IsServerCritical lists it
 * as critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageInvalidFlowServerAddress : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License flow server address is invalid";
        }
    }
}
