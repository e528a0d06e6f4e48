/*
 * Version 2 request that identifies a user license by Guid, together with motherboard and CPU
 * identifiers. Reading an earlier version is delegated to
 * FlowHomeDownloadOfficeUserLicenseRequestSerializationExtension with this instance and the JSON
 * object.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension;
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeDownloadOfficeUserLicenseRequest : FlowHomeRequest
    {
        public Guid UserLicenseKey { get; set; }

        public string MotherBoardId { get; set; }

        public string CpuId { get; set; }

        public FlowHomeDownloadOfficeUserLicenseRequest() => Version = 2;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => 
            FlowHomeDownloadOfficeUserLicenseRequestSerializationExtension.MapFromPreviousVersion(this, jObject);
    }
}
