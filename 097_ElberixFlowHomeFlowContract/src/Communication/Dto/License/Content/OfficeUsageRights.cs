/*
 * Usage rights variant that holds a user name, user email and installation type as plain strings.
 * It derives from UsageRights, so it can fill TUsageRights, and it sets Version 1.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class OfficeUsageRights : UsageRights
    {
        public OfficeUsageRights()
        {
            Version = 1;
        }

        public string UserName { get; set; }

        public string UserEmail { get; set; }

        public string InstallationType { get; set; }
    }
}
