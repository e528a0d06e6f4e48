/*
 * Upgrades an archived generate-license request. It reads the request through
 * FlowHomeGenerateLicenseRequestVer1 and copies the signed license and usage data, server time,
 * flow version, auto-update flag and server path as they are. ResponseMapping is rebuilt with
 * rewritten keys.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive.FlowHomeGenerateLicenseRequestArchive;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public static class FlowHomeGenerateLicenseRequestSerializationExtension
    {
        public static ZalsaZoSerializable MapFromPreviousVersion(this FlowHomeGenerateLicenseRequest request, BcJObject jObject)
        {
            FlowHomeGenerateLicenseRequestVer1 previous = FlowHomeGenerateLicenseRequestVer1.GetArchiveVersion(jObject);

            // The signed data fields are assigned directly, with no re-signing or checking here.
            return new FlowHomeGenerateLicenseRequest()
            {
                LicenseFileSignedData = previous.LicenseFileSignedData,
                UsageFileSignedData = previous.UsageFileSignedData,
                ServerTime = previous.ServerTime,
                FlowVersion = previous.FlowVersion,
                IsAutoUpdate = previous.IsAutoUpdate,
                FlowServerPath = previous.FlowServerPath,
                ResponseMapping = ResponseMappingUpdater.UpdateResponseMapping(previous.ResponseMapping)
            };
        }
    }
}
