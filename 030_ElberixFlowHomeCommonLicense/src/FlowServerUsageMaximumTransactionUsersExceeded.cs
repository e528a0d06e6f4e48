/*
 * Reports more active transaction users than allowed, at severity 1 with a fixed description text.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class FlowServerUsageMaximumTransactionUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Transaction Users exceeded";
        }
    }
}
