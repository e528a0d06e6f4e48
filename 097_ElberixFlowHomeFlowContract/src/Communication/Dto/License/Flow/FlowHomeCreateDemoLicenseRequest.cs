/*
 * Version 3 request with machine identity, a key and the Flow version; older payloads are mapped
 * through FlowHomeCreateDemoLicenseRequestSerializationExtension with this instance and the JSON
 * object.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeCreateDemoLicenseRequest : FlowHomeRequest
    {
        public string DomainName { get; set; }

        public string MachineName { get; set; }

        public string MotherBoardId { get; set; }

        public string Key { get; set; }

        public bool MustUseKey { get; set; }

        public string FlowVersion { get; set; }

        public FlowHomeCreateDemoLicenseRequest()
        {
            Version = 3;
            // MustUseKey defaults to true, so a request built here reports true unless the caller
            // clears it.
            MustUseKey = true;
        }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) =>
            FlowHomeCreateDemoLicenseRequestSerializationExtension.MapFromPreviousVersion(this, jObject);
    }
}
