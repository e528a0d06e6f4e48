/*
 * Request for an admin, identified by license key and hardware identifiers, to add an Office user
 * license with a given name, email and type.
 */
using System;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Office
{
    public class FlowHomeAddOfficeUserLicenseRequest : FlowHomeRequest
    {
        public FlowHomeAddOfficeUserLicenseRequest()
        {
            Version = 1;
        }

        public Guid AdminUserLicenseKey { get; set; }
        public string Name { get; set; }
        public string UserEmail { get; set; }
        public string LicenseType { get; set; }
        public string MotherBoardId { get; set; }
        public string CpuId { get; set; }
    }
}
