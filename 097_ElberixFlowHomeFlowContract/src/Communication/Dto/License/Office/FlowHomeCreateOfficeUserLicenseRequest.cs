/*
 * Version 2 request keyed by a customer license Guid, with the user's name and e-mail, motherboard
 * and CPU identifiers and the Flow version. Payloads of an earlier version are mapped by
 * FlowHomeCreateOfficeUserLicenseRequestSerializationExtension, which receives this instance and
 * the JSON object.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension;
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeCreateOfficeUserLicenseRequest : FlowHomeRequest
    {
        public Guid CustomerLicenseKey { get; set; }

        public string Name { get; set; }

        public string UserEmail { get; set; }

        public string MotherBoardId { get; set; }

        public string CpuId { get; set; }

        public string FlowVersion { get; set; }

        public FlowHomeCreateOfficeUserLicenseRequest() => Version = 2;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => 
            FlowHomeCreateOfficeUserLicenseRequestSerializationExtension.MapFromPreviousVersion(this, jObject);
    }
}
