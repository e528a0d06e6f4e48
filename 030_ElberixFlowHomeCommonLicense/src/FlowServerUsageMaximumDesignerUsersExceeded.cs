/*
 * Reports more active designer users than allowed, at severity 1 with a fixed description.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class FlowServerUsageMaximumDesignerUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Designer Users exceeded";
        }
    }
}
