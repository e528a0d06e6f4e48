/*
 * Reports that the portal user limit is reached, at severity 0; its description warns that new
 * users stay inactive.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class FlowServerUsageMaximumPortalUsersReached : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0;
        }

        public override string Description()
        {
            return "Maximum number of active Portal Users reached (new users will not be active)";
        }
    }
}
