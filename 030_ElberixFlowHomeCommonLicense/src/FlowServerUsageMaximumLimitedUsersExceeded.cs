/*
 * Reports too many limited user access rights, at severity 1; unlike its neighbours, it counts
 * rights, not active users.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class FlowServerUsageMaximumLimitedUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of Limited User access rights exceeded";
        }
    }
}
