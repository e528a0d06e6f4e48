/*
 * Request listing Office user licenses for an admin license key, sent with motherboard and CPU
 * identifiers.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeGetOfficeUserLicensesRequest : FlowHomeRequest
    {
        public FlowHomeGetOfficeUserLicensesRequest()
        {
            Version = 1;
        }

        public Guid AdminUserLicenseKey { get; set; }
        public string MotherBoardId { get; set; }
        public string CpuId { get; set; }
    }
}
