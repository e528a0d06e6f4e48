/*
 * Upgrades an archived office user license download request. It reads the request through
 * FlowHomeDownloadOfficeUserLicenseRequestVer1, keeps the user key and hardware ids, and rebuilds
 * ResponseMapping with its keys rewritten by ResponseMappingUpdater.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeDownloadOfficeUserLicenseRequestArchive;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public static class FlowHomeDownloadOfficeUserLicenseRequestSerializationExtension
    {
        public static ZalsaZoSerializable MapFromPreviousVersion(this FlowHomeDownloadOfficeUserLicenseRequest request, BcJObject jObject)
        {
            FlowHomeDownloadOfficeUserLicenseRequestVer1 previous = FlowHomeDownloadOfficeUserLicenseRequestVer1.GetArchiveVersion(jObject);

            // Only these four properties are set. Any other property keeps its default.
            return new FlowHomeDownloadOfficeUserLicenseRequest()
            {
                UserLicenseKey = previous.UserLicenseKey,
                MotherBoardId = previous.MotherBoardId,
                CpuId = previous.CpuId,
                ResponseMapping = ResponseMappingUpdater.UpdateResponseMapping(previous.ResponseMapping)
            };
        }
    }
}
