/*
 * Reports a license that is no longer valid, at severity 2; IsServerCritical lists it as critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseUsageLicenseIsNoLongerValid : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License is no longer valid";
        }
    }
}
