/*
 * Version 1 request carrying the administrator's license Guid, the Guid of the license to change
 * and its new license type as a string, plus motherboard and CPU identifiers.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeUpdateOfficeUserLicenseRequest : FlowHomeRequest
    {
        public Guid AdminUserLicenseKey { get; set; }

        public Guid UpdatedUserLicenseKey { get; set; }

        public string NewLicenseType { get; set; }

        public string MotherBoardId { get; set; }

        public string CpuId { get; set; }

        public FlowHomeUpdateOfficeUserLicenseRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
