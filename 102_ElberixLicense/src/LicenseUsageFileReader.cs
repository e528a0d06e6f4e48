/*
 * Loads a signed license usage file in stages: read the text, deserialize the signed envelope,
 * verify its signature, then deserialize the usage file. The read and deserialize helpers log and
 * swallow their exceptions, and each failure becomes its own ReadError on an empty
 * LicenseUsageFile. Unlike the certificate reader, a missing file is not an error and gives an
 * empty usage file. Signature verification here has no try block, so an exception thrown by it
 * reaches the caller.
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
    public class LicenseUsageFileReader : ILicenseUsageFileReader
    {
        public ILogger Logger { get; }
        /// <summary>
        /// The logger is called in every catch block, so it must be non-null.
        /// </summary>
        public LicenseUsageFileReader(ILogger logger)
        {
            Logger = logger;
        }
        public LicenseUsageFile<TUsageRights> GetLicenseUsageFileFromFilePath<TUsageRights>(string licenseUsageFilePath)
             where TUsageRights : UsageRights, new()
        {
            // A file that does not exist is treated as no recorded usage yet: an empty file with
            // no ReadError.
            if (!File.Exists(licenseUsageFilePath))
                return new LicenseUsageFile<TUsageRights>();

            var fileData = ReadUsageFileSignedData(licenseUsageFilePath);
            // A read failure is passed on as the ReadError; the signed-data path runs only when
            // text was read.
            return fileData.ViolationReason == null
                ? GetLicenseUsageFileFromSignedData<TUsageRights>(fileData.FileData)
                : new LicenseUsageFile<TUsageRights> { ReadError = fileData.ViolationReason };
        }
        /// <summary>
        /// The signature is checked before deserializing the usage file, so data that fails
        /// verification is never deserialized.
        /// </summary>
        public LicenseUsageFile<TUsageRights> GetLicenseUsageFileFromSignedData<TUsageRights>(string usageFileSignedData)
           where TUsageRights : UsageRights, new()
        {
            var licenseUsageFileSigned = DeserializeUsageFileSignedData(usageFileSignedData);
            // A null envelope covers both a deserialization exception and a payload lacking usage
            // text or signature.
            if (licenseUsageFileSigned?.LicenseUsageFileSerialized == null || licenseUsageFileSigned.Signature == null)
                return new LicenseUsageFile<TUsageRights> { ReadError = new UsageFileDeserializeSignedDataError() };

            // Usage files are checked with VerifyData, not VerifyCloudData as certificates are; an
            // exception here is not caught.
            if (!SignProvider.VerifyData(licenseUsageFileSigned.LicenseUsageFileSerialized, licenseUsageFileSigned.Signature))
                return new LicenseUsageFile<TUsageRights> { ReadError = new UsageFileCorrupted() };

            var licenseUsageFile = DeserializeUsageFileData<TUsageRights>(licenseUsageFileSigned.LicenseUsageFileSerialized);
            // Only a null result is treated as an error; a deserialized file is returned without
            // checking its entries.
            if (licenseUsageFile == null)
            {
                licenseUsageFile = new LicenseUsageFile<TUsageRights>();
                licenseUsageFile.ReadError = new UsageFileDeserializeDataError();
            }
            return licenseUsageFile;
        }
        public LicenseFileReadResult ReadUsageFileSignedData(string licenseUsageFilePath)
        {
            try
            {
                using (var sr = new StreamReader(licenseUsageFilePath))
                {
                    string content = sr.ReadToEnd();
                    // An empty file and any exception, such as a locked file, both yield
                    // UsageFileReadError; exceptions are logged first.
                    return string.IsNullOrEmpty(content)
                        ? new LicenseFileReadResult(new UsageFileReadError())
                        : new LicenseFileReadResult(content);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"{nameof(ReadUsageFileSignedData)} error.");
                return new LicenseFileReadResult(new UsageFileReadError());
            }
        }
        /// <summary>
        /// Public so callers can inspect the envelope alone; returns null when deserialization
        /// throws.
        /// </summary>
        public LicenseUsageFileSigned DeserializeUsageFileSignedData(string usageFileSignedData)
        {
            try
            {
                return BcSerializer.Deserialize<LicenseUsageFileSigned>(usageFileSignedData);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"{nameof(DeserializeUsageFileSignedData)} error.");
                return null;
            }
        }
        /// <summary>
        /// Returns null on failure, which the caller maps to UsageFileDeserializeDataError.
        /// </summary>
        LicenseUsageFile<TUsageRights> DeserializeUsageFileData<TUsageRights>(string licenseUsageFileSerialized)
           where TUsageRights : UsageRights, new()
        {
            try
            {
                return BcSerializer.Deserialize<LicenseUsageFile<TUsageRights>>(licenseUsageFileSerialized);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"{nameof(DeserializeUsageFileData)} error.");
                return null;
            }
        }
    }
}
