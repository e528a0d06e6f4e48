/*
 * Request to create an Office user license under a customer license key, with user details,
 * hardware identifiers and the running Flow version.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeCreateOfficeUserLicenseRequest : FlowHomeRequest
    {
        public FlowHomeCreateOfficeUserLicenseRequest()
        {
            Version = 1;
        }

        public Guid CustomerLicenseKey { get; set; }
        public string Name { get; set; }
        public string UserEmail { get; set; }
        public string MotherBoardId { get; set; }
        public string CpuId { get; set; }
        public string FlowVersion { get; set; }
    }
}
