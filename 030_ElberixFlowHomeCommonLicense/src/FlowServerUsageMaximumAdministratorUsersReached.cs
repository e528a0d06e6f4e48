/*
 * Reports that the administrator user limit is reached, at severity 0; its description says
 * further new users stay inactive.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class FlowServerUsageMaximumAdministratorUsersReached : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0;
        }

        public override string Description()
        {
            return "Maximum number of active Administrator Users reached (new users will not be active)";
        }
    }
}
