/*
 * Reports a license due for renewal at severity 0, the lowest level used, and outside
 * IsServerCritical's list.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageLicenseMustBeRenewed : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0;
        }

        public override string Description()
        {
            return "License must be renewed";
        }
    }
}
