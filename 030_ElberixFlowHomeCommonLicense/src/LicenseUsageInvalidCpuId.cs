/*
 * Reports an invalid license CPU Id at severity 2, but IsServerCritical does not list it.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageInvalidCpuId : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License CPU Id is invalid";
        }
    }
}
