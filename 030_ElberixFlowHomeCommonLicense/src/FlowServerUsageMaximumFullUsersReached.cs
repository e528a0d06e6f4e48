/*
 * Reports that the full user limit is reached, at severity 0; its description says new users stay
 * inactive.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class FlowServerUsageMaximumFullUsersReached : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0;
        }

        public override string Description()
        {
            return "Maximum number of active Full Users reached (new users will not be active)";
        }
    }
}
