/*
 * Request to download one Office user license, identified by its key plus motherboard and CPU
 * identifiers.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;
namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeDownloadOfficeUserLicenseRequest : FlowHomeRequest
    {
        public FlowHomeDownloadOfficeUserLicenseRequest()
        {
            Version = 1;
        }

        public Guid UserLicenseKey { get; set; }
        public string MotherBoardId { get; set; }
        public string CpuId { get; set; }
    }
}
