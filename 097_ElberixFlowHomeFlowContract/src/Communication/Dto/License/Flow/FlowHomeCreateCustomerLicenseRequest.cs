/*
 * Version 3 request carrying machine identity, the key, the Flow version and server path, plus an
 * IsFromVersion1 flag. Reading an older payload is delegated to
 * FlowHomeCreateCustomerLicenseRequestSerializationExtension, which gets this instance and the
 * JSON object.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow
{
    public class FlowHomeCreateCustomerLicenseRequest : FlowHomeRequest
    {
        public string DomainName { get; set; }

        public string MachineName { get; set; }

        public string Key { get; set; }

        public bool IsFromVersion1 { get; set; }

        public string FlowVersion { get; set; }

        public string FlowServerPath { get; set; }

        public FlowHomeCreateCustomerLicenseRequest() => Version = 3;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => 
            FlowHomeCreateCustomerLicenseRequestSerializationExtension.MapFromPreviousVersion(this, jObject);
    }
}
