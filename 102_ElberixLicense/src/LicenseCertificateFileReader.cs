/*
 * Loads a license certificate through a fixed chain: read the file text, deserialize the signed
 * envelope, verify the signature over the serialized certificate, then deserialize the certificate
 * itself. Each private stage catches its own exceptions, logs them and returns null or false. The
 * public methods turn each failing stage into its own ReadError on an otherwise empty
 * LicenseCertificateFile. Callers therefore check ReadError or Contents rather than catching
 * exceptions.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using Elberix.Flow.Home.Common.License;
using Elberix.Framework.Serialization.BackwardCompatibility;
using ElbeRix.Flow.Home.Communication.DC.License.Content;
using Elberix.Framework.Cryptography;
using Elberix.License.Interfaces;

namespace Elberix.License
{
    public class LicenseCertificateFileReader : ILicenseCertificateFileReader
    {
        public ILogger Logger { get; }
        /// <summary>
        /// The logger is called in every catch block, so it must be non-null, or a caught failure
        /// becomes a NullReferenceException.
        /// </summary>
        public LicenseCertificateFileReader(ILogger logger)
        {
            Logger = logger;
        }
        public LicenseCertificateFile<TUsageRights> GetLicenseCertificateFromFilePath<TUsageRights>(string licenseFilePath)
            where TUsageRights : UsageRights, new()
        {
            var fileData = ReadLicenseSignedData(licenseFilePath);
            // A read failure is passed on as the ReadError; the signed-data path runs only when
            // text was read.
            return fileData.ViolationReason == null ?
                GetLicenseCertificateFromSignedData<TUsageRights>(fileData.FileData)
                : new LicenseCertificateFile<TUsageRights> { ReadError = fileData.ViolationReason };
        }
        /// <summary>
        /// The signature is verified before the inner certificate is deserialized, so data that
        /// fails verification never reaches the certificate deserializer.
        /// </summary>
        public LicenseCertificateFile<TUsageRights> GetLicenseCertificateFromSignedData<TUsageRights>(string licenseFileSignedData)
            where TUsageRights : UsageRights, new()
        {
            var licenseFileSigned = DeserializeLicenseSignedData(licenseFileSignedData);
            // A null envelope covers both a deserialization exception and a payload lacking
            // certificate text or signature; all of these map to the same error.
            if (licenseFileSigned?.LicenseCertificateFileSerialized == null || licenseFileSigned.Signature == null)
                return new LicenseCertificateFile<TUsageRights> { ReadError = new LicenseFileDeserializeSignedDataError() };

            // Failed verification and an exception thrown during verification both end up as
            // LicenseFileCorrupted.
            if (!VerifySignature(licenseFileSigned))
                return new LicenseCertificateFile<TUsageRights> { ReadError = new LicenseFileCorrupted() };

            var licenseFileData = DeserializeLicenseFileData<TUsageRights>(licenseFileSigned.LicenseCertificateFileSerialized);
            // A certificate that deserializes but has null Contents is reported the same way as
            // one that failed to deserialize.
            return licenseFileData?.Contents != null
                ? licenseFileData
                : new LicenseCertificateFile<TUsageRights> { ReadError = new LicenseFileDeserializeDataError() };
        }
        /// <summary>
        /// An empty file and any exception, such as a missing or locked file, both yield
        /// LicenseFileReadError; exceptions are logged first.
        /// </summary>
        public LicenseFileReadResult ReadLicenseSignedData(string licenseFilePath)
        {
            try
            {
                using (var sr = new StreamReader(licenseFilePath))
                {
                    string content = sr.ReadToEnd();
                    return string.IsNullOrEmpty(content)
                        ? new LicenseFileReadResult(new LicenseFileReadError())
                        : new LicenseFileReadResult(content);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"{nameof(ReadLicenseSignedData)} error.");
                return new LicenseFileReadResult(new LicenseFileReadError());
            }
        }
        bool VerifySignature(LicenseCertificateFileSigned licenseFileSigned)
        {
            try
            {
                // Certificates are checked with VerifyCloudData, whereas the usage file reader
                // uses VerifyData.
                return SignProvider.VerifyCloudData(licenseFileSigned.LicenseCertificateFileSerialized,
                    licenseFileSigned.Signature);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"{nameof(VerifySignature)} error.");
                return false;
            }
        }
        /// <summary>
        /// Returns null on any deserialization exception, which the caller treats as a malformed
        /// envelope.
        /// </summary>
        LicenseCertificateFileSigned DeserializeLicenseSignedData(string licenseData)
        {
            try
            {
                return BcSerializer.Deserialize<LicenseCertificateFileSigned>(licenseData);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"{nameof(DeserializeLicenseSignedData)} error.");
                return null;
            }
        }
        /// <summary>
        /// Returns null on failure, which the caller maps to LicenseFileDeserializeDataError.
        /// </summary>
        LicenseCertificateFile<TUsageRights> DeserializeLicenseFileData<TUsageRights>(string certificateContentsSerialized)
            where TUsageRights : UsageRights, new()
        {
            try
            {
                return BcSerializer.Deserialize<LicenseCertificateFile<TUsageRights>>(certificateContentsSerialized);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"{nameof(DeserializeLicenseFileData)} error.");
                return null;
            }
        }
    }
}
