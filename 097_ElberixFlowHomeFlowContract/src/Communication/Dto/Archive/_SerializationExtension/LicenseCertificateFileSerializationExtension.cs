/*
 * Moves license certificate files between archived versions and the current one. Reading older
 * data first rewrites, inside jObject, the assembly and namespace recorded for the ReadError
 * sub-object to the current contract ones. It then marks the object as version 3 and reads it as
 * the current type. Writing to version 1 or 2 keeps the current type and only sets Version.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public static class LicenseCertificateFileSerializationExtension
    {
        public static ZalsaZoSerializable MapFromPreviousVersion<TUsageRights>(this LicenseCertificateFile<TUsageRights> certificateFile, BcJObject jObject) where TUsageRights : UsageRights, new()
        {
            // These updates change jObject itself, so they must run before DeserializeArchive to
            // have any effect on the read.
            jObject.UpdateSubObjectBcAssembly("ReadError", "Elberix.FlowHome.Flow.Contract");
            jObject.UpdateSubObjectBcType("ReadError", "Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content");
            jObject.UpdateBcVersion(3);
            return BcSerializer.DeserializeArchive<LicenseCertificateFile<TUsageRights>>(jObject);
        }

        public static object MapToPreviousVersion<TUsageRights>(this LicenseCertificateFile<TUsageRights> certificateFile, int version) where TUsageRights : UsageRights, new()
        {
            switch (version)
            {
                case 1:
                    return new LicenseCertificateFile<TUsageRights>()
                    {
                        Contents = certificateFile.Contents,
                        Version = 1
                    };
                case 2:
                    return new LicenseCertificateFile<TUsageRights>()
                    {
                        Contents = certificateFile.Contents,
                        Version = 2
                    };
                // Versions other than 1 and 2 throw a plain Exception, not NotSupportedException
                // as the other mappers do.
                default:
                    throw new Exception($"LicenseCertificateFile - unable to find version {version}");
            }
        }
    }
}
