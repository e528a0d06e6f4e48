/*
 * Turns a usage file into signed, serialized text. It first gives the file a fresh Guid key, then
 * serializes it and signs the serialized text. Finally it serializes an envelope that holds both
 * the text and the signature.
 */
namespace ElbeRix.Flow.Home.Client.License
{
    using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
    using Elberix.Framework.Serialization.BackwardCompatibility;
    using System;
    using Elberix.Framework.Cryptography;

    public class LicenseUsageFileGenerator
    {
        public static string GenerateLicenseUsageFileData<TUsageRights>(LicenseUsageFile<TUsageRights> licenseUsageFile)
            where TUsageRights : UsageRights, new()
        {
            // This overwrites the caller's object. Each call gets a new key, so two calls on equal
            // input give different output.
            licenseUsageFile.Key = Guid.NewGuid();
            var licenseUsageFileSerialized = BcSerializer.Serialize(licenseUsageFile);
            // The signature covers the serialized text itself, so that exact string must be stored
            // next to it in the envelope.
            var signature = SignProvider.SignData(licenseUsageFileSerialized);
            return BcSerializer.Serialize(new LicenseUsageFileSigned { LicenseUsageFileSerialized = licenseUsageFileSerialized, Signature = signature });
        }
    }
}
