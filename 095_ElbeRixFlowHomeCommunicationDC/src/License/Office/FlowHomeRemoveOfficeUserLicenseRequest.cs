/*
 * Request in which an admin license key removes another user's license, sent with motherboard and
 * CPU identifiers.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeRemoveOfficeUserLicenseRequest : FlowHomeRequest
    {
        public FlowHomeRemoveOfficeUserLicenseRequest()
        {
            Version = 1;
        }

        public Guid AdminUserLicenseKey { get; set; }
        public Guid RemovedUserLicenseKey { get; set; }
        public string MotherBoardId { get; set; }
        public string CpuId { get; set; }
    }
}
