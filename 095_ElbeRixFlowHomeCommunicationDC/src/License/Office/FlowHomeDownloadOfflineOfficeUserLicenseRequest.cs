/*
 * Offline download request that wraps a download request as a JSON string instead of separate
 * fields.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeDownloadOfflineOfficeUserLicenseRequest : FlowHomeRequest
    {
        public FlowHomeDownloadOfflineOfficeUserLicenseRequest()
        {
            Version = 1;
        }

        public string FlowHomeDownloadOfficeUserLicenseRequestJson { get; set; }
    }
}
