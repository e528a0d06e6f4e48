/*
 * Version 1 request naming two Guids, the administrator's license key and the license key to
 * remove, along with the motherboard and CPU identifiers.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeRemoveOfficeUserLicenseRequest : FlowHomeRequest
    {
        public Guid AdminUserLicenseKey { get; set; }

        public Guid RemovedUserLicenseKey { get; set; }

        public string MotherBoardId { get; set; }

        public string CpuId { get; set; }

        public FlowHomeRemoveOfficeUserLicenseRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
