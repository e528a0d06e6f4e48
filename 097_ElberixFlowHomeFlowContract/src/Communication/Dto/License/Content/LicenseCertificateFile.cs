/*
 * Wraps certificate contents, typed by a UsageRights subclass, together with the
 * LicenseViolationReason found when reading them. The new() constraint lets generic code create
 * TUsageRights, and both OfficeUsageRights and FlowServerUsageRights meet it. Conversions in both
 * directions go through the archive mapping extension, which receives TUsageRights.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// 2 - Converting FlowServerUsageRights
    /// 3 - Updated converters
    /// </summary>
    public class LicenseCertificateFile<TUsageRights> : BcObject, IDcSerializable where TUsageRights : UsageRights, new()
    {
        public LicenseCertificateFile()
        {
            Version = 3;
        }

        public CertificateContents<TUsageRights> Contents { get; set; }

        public LicenseViolationReason ReadError { get; set; }

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            return Archive._SerializationExtension.LicenseCertificateFileSerializationExtension.MapFromPreviousVersion<TUsageRights>(this, jObject);
        }

        /// <summary>
        /// Returns the form for the requested older version as a plain object, in whatever shape
        /// the extension builds for that number.
        /// </summary>
        public object ToPreviousVersion(int version)
        {
            return Archive._SerializationExtension.LicenseCertificateFileSerializationExtension.MapToPreviousVersion<TUsageRights>(this, version);
        }
    }
}
