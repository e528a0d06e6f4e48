/*
 * Upgrades an archived office user license request. It reads the request through
 * FlowHomeCreateOfficeUserLicenseRequestVer1 and copies the customer key, name, email, hardware
 * ids and flow version unchanged. ResponseMapping is rebuilt with its keys rewritten by
 * ResponseMappingUpdater.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeCreateOfficeUserLicenseRequestArchive;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public static class FlowHomeCreateOfficeUserLicenseRequestSerializationExtension
    {
        public static ZalsaZoSerializable MapFromPreviousVersion(this FlowHomeCreateOfficeUserLicenseRequest request, BcJObject jObject)
        {
            FlowHomeCreateOfficeUserLicenseRequestVer1 previous = FlowHomeCreateOfficeUserLicenseRequestVer1.GetArchiveVersion(jObject);

            // A null ResponseMapping in the archive makes UpdateResponseMapping throw, because it
            // enumerates the dictionary.
            return new FlowHomeCreateOfficeUserLicenseRequest()
            {
                CustomerLicenseKey = previous.CustomerLicenseKey,
                Name = previous.Name,
                UserEmail = previous.UserEmail,
                MotherBoardId = previous.MotherBoardId,
                CpuId = previous.CpuId,
                FlowVersion = previous.FlowVersion,
                ResponseMapping = ResponseMappingUpdater.UpdateResponseMapping(previous.ResponseMapping)
            };
        }
    }
}
