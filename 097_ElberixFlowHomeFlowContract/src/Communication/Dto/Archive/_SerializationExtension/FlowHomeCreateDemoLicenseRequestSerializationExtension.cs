/*
 * Upgrades an archived demo license request. It reads the request through
 * FlowHomeCreateDemoLicenseRequestVer2 and copies its fields, including MotherBoardId and
 * MustUseKey, into the current request. Only the ResponseMapping keys are rewritten, by
 * ResponseMappingUpdater.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeCreateDemoLicenseRequestArchive;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public static class FlowHomeCreateDemoLicenseRequestSerializationExtension
    {
        public static ZalsaZoSerializable MapFromPreviousVersion(this FlowHomeCreateDemoLicenseRequest request, BcJObject jObject)
        {
            FlowHomeCreateDemoLicenseRequestVer2 previous = FlowHomeCreateDemoLicenseRequestVer2.GetArchiveVersion(jObject);

            // ResponseMapping comes back as a new dictionary. The version 2 object's dictionary is
            // not reused.
            return new FlowHomeCreateDemoLicenseRequest()
            {
                DomainName = previous.DomainName,
                MachineName = previous.MachineName,
                MotherBoardId = previous.MotherBoardId,
                Key = previous.Key,
                MustUseKey = previous.MustUseKey,
                FlowVersion = previous.FlowVersion,
                ResponseMapping = ResponseMappingUpdater.UpdateResponseMapping(previous.ResponseMapping)
            };
        }
    }
}
