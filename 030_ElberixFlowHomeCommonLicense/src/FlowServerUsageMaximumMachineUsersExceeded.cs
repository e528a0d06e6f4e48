/*
 * Reports more active machine users than allowed, at severity 1 with a fixed description.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class FlowServerUsageMaximumMachineUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Machine Users exceeded";
        }
    }
}
