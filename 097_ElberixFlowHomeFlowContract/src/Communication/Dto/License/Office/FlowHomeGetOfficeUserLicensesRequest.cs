/*
 * Version 1 request that identifies the caller by an administrator license Guid plus motherboard
 * and CPU identifiers, with no other filter fields.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeGetOfficeUserLicensesRequest : FlowHomeRequest
    {
        public Guid AdminUserLicenseKey { get; set; }

        public string MotherBoardId { get; set; }

        public string CpuId { get; set; }

        public FlowHomeGetOfficeUserLicensesRequest() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
