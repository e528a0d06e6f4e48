/*
 * Reports an invalid license Azure Id at severity 2; IsServerCritical lists it as critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageInvalidAzureId : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License Azure Id is invalid";
        }
    }
}
