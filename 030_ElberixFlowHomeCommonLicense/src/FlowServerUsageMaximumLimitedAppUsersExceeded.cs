/*
 * Reports too many active app users for one named application, at severity 1, with the name
 * appended to the description.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class FlowServerUsageMaximumLimitedAppUsersExceeded : LicenseViolationReason
    {
        string applicationName;

        /// <summary>
        /// Leaves applicationName null, so Description ends in "for application : " with nothing
        /// after it.
        /// </summary>
        public FlowServerUsageMaximumLimitedAppUsersExceeded()
        {
        }

        public FlowServerUsageMaximumLimitedAppUsersExceeded(string appName)
        {
            applicationName = appName;
        }

        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active App Users exceeded for application : " + applicationName;
        }
    }
}
