/*
 * Upgrades an archived customer license request. It reads the request through
 * FlowHomeCreateCustomerLicenseRequestVer2 and copies each field into the current request. The
 * only data that changes is ResponseMapping, whose keys ResponseMappingUpdater rewrites to the
 * current namespace names.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeCreateCustomerLicenseRequestArchive;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public static class FlowHomeCreateCustomerLicenseRequestSerializationExtension
    {
        public static ZalsaZoSerializable MapFromPreviousVersion(this FlowHomeCreateCustomerLicenseRequest request, BcJObject jObject)
        {
            FlowHomeCreateCustomerLicenseRequestVer2 previous = FlowHomeCreateCustomerLicenseRequestVer2.GetArchiveVersion(jObject);

            // IsFromVersion1 is passed on unchanged. A null ResponseMapping makes
            // UpdateResponseMapping throw, because it enumerates the dictionary.
            return new FlowHomeCreateCustomerLicenseRequest()
            {
                DomainName = previous.DomainName,
                MachineName = previous.MachineName,
                Key = previous.Key,
                IsFromVersion1 = previous.IsFromVersion1,
                FlowVersion = previous.FlowVersion,
                FlowServerPath = previous.FlowServerPath,
                ResponseMapping = ResponseMappingUpdater.UpdateResponseMapping(previous.ResponseMapping)
            };
        }
    }
}
