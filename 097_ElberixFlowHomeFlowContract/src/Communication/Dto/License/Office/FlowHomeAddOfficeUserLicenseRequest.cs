/*
 * Version 1 request in which an administrator's license key, typed as Guid, goes with the new
 * user's name, e-mail and license type, together with motherboard and CPU identifiers.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeAddOfficeUserLicenseRequest : FlowHomeRequest
    {
        public Guid AdminUserLicenseKey { get; set; }

        public string Name { get; set; }

        public string UserEmail { get; set; }

        public string LicenseType { get; set; }

        public string MotherBoardId { get; set; }

        public string CpuId { get; set; }

        public FlowHomeAddOfficeUserLicenseRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
