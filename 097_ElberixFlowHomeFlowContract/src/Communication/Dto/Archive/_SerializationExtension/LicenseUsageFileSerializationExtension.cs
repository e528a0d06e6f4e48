/*
 * Upgrades an archived license usage file. It rewrites, in jObject, the recorded assembly and
 * namespace of both the ReadErrorDetectedInFileUpdate and ReadError sub-objects to the current
 * contract, marks the object as version 3, and reads it as the current LicenseUsageFile.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public static class LicenseUsageFileSerializationExtension
    {
        public static ZalsaZoSerializable MapFromPreviousVersion<TUsageRights>(this LicenseUsageFile<TUsageRights> usageFile, BcJObject jObject) where TUsageRights : UsageRights, new()
        {
            jObject.UpdateSubObjectBcAssembly("ReadErrorDetectedInFileUpdate", "Elberix.FlowHome.Flow.Contract");
            jObject.UpdateSubObjectBcType("ReadErrorDetectedInFileUpdate", "Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content");
            jObject.UpdateSubObjectBcAssembly("ReadError", "Elberix.FlowHome.Flow.Contract");
            jObject.UpdateSubObjectBcType("ReadError", "Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content");
            // All four rewrites and this version change alter jObject in place, so they must come
            // before the read.
            jObject.UpdateBcVersion(3);
            return BcSerializer.DeserializeArchive<LicenseUsageFile<TUsageRights>>(jObject);
        }
    }
}
