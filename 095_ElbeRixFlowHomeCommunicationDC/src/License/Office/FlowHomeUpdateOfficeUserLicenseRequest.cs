/*
 * Request in which an admin license key changes the license type of another user's license, sent
 * with motherboard and CPU identifiers.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeUpdateOfficeUserLicenseRequest : FlowHomeRequest
    {
        public FlowHomeUpdateOfficeUserLicenseRequest()
        {
            Version = 1;
        }

        public Guid AdminUserLicenseKey { get; set; }
        public Guid UpdatedUserLicenseKey { get; set; }
        public string NewLicenseType { get; set; }
        public string MotherBoardId { get; set; }
        public string CpuId { get; set; }
    }
}
