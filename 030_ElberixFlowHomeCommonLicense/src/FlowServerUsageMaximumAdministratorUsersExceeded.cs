/*
 * Reports more active administrator users than allowed, at severity 1, one level above the
 * matching reached reason.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class FlowServerUsageMaximumAdministratorUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Administrator Users exceeded";
        }
    }
}
