/*
 * Turns a license certificate file into a typed certificate object in four steps: read the file
 * text, deserialize the signed envelope, verify its signature, then deserialize the certificate
 * held in the envelope. Each failed step becomes a LicenseViolationReason stored in ReadError of
 * the returned object, so callers get an object on every path and test ReadError or Contents
 * instead of catching exceptions. Exceptions from file access, serialization and signature
 * checking are logged through Logger and turned into these errors. Text already in memory can
 * enter at GetLicenseCertificateFromSignedData, which skips the file step.
 */
using Microsoft.Extensions.Logging;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Elberix.FlowHome.Flow.Contract.License.Interfaces;
using Elberix.Framework.Cryptography;
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;
using System.IO;

namespace Elberix.FlowHome.Flow.Contract.License
{
    public class LicenseCertificateFileReader : ILicenseCertificateFileReader
    {
        public ILogger Logger { get; }

        public LicenseCertificateFileReader(ILogger logger)
        {
            Logger = logger;
        }

        public LicenseCertificateFile<TUsageRights> GetLicenseCertificateFromFilePath<TUsageRights>(string licenseFilePath) where TUsageRights : UsageRights, new()
        {
            var readResult = ReadLicenseSignedData(licenseFilePath);

            // A non-null reason means FileData was never set, so the method stops before
            // deserializing.
            if (readResult.ViolationReason != null)
            {
                return new LicenseCertificateFile<TUsageRights>
                {
                    ReadError = readResult.ViolationReason
                };
            }

            return GetLicenseCertificateFromSignedData<TUsageRights>(readResult.FileData);
        }

        public LicenseCertificateFile<TUsageRights> GetLicenseCertificateFromSignedData<TUsageRights>(string licenseFileSignedData) where TUsageRights : UsageRights, new()
        {
            var licenseFileSigned = DeserializeLicenseSignedData(licenseFileSignedData);

            // Both a null envelope from a failed deserialization and an envelope missing either
            // part end here.
            if (licenseFileSigned?.LicenseCertificateFileSerialized == null || licenseFileSigned.Signature == null)
            {
                return new LicenseCertificateFile<TUsageRights>
                {
                    ReadError = new LicenseFileDeserializeSignedDataError()
                };
            }

            // The signature is checked on the still-serialized certificate text, so the
            // certificate is only deserialized after that text matches the signature.
            if (!VerifySignature(licenseFileSigned))
            {
                return new LicenseCertificateFile<TUsageRights>
                {
                    ReadError = new LicenseFileCorrupted()
                };
            }

            var licenseCertificateFile = DeserializeLicenseFileData<TUsageRights>(licenseFileSigned.LicenseCertificateFileSerialized);

            // A certificate that deserializes but has no Contents is handled the same way as one
            // that failed to deserialize.
            if (licenseCertificateFile?.Contents != null)
            {
                return licenseCertificateFile;
            }

            return new LicenseCertificateFile<TUsageRights>
            {
                ReadError = new LicenseFileDeserializeDataError()
            };
        }

        public LicenseFileReadResult ReadLicenseSignedData(string licenseFilePath)
        {
            try
            {
                using (StreamReader reader = new StreamReader(licenseFilePath))
                {
                    var fileText = reader.ReadToEnd();

                    // An empty file is reported with the same error as an unreadable one.
                    return string.IsNullOrEmpty(fileText) ? new LicenseFileReadResult(new LicenseFileReadError()) : new LicenseFileReadResult(fileText);
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "ReadLicenseSignedData error.");
                return new LicenseFileReadResult(new LicenseFileReadError());
            }
        }

        private bool VerifySignature(LicenseCertificateFileSigned licenseFileSigned)
        {
            try
            {
                return SignProvider.VerifyCloudData(licenseFileSigned.LicenseCertificateFileSerialized, licenseFileSigned.Signature);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "VerifySignature error.");
                // Any exception during verification counts as a failed check, which the caller
                // reports as a corrupted file.
                return false;
            }
        }

        private LicenseCertificateFileSigned DeserializeLicenseSignedData(string licenseData)
        {
            try
            {
                return BcSerializer.Deserialize<LicenseCertificateFileSigned>(licenseData);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "DeserializeLicenseSignedData error.");
                return null;
            }
        }

        private LicenseCertificateFile<TUsageRights> DeserializeLicenseFileData<TUsageRights>(string certificateContentsSerialized) where TUsageRights : UsageRights, new()
        {
            try
            {
                return BcSerializer.Deserialize<LicenseCertificateFile<TUsageRights>>(certificateContentsSerialized);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "DeserializeLicenseFileData error.");
                return null;
            }
        }
    }
}
