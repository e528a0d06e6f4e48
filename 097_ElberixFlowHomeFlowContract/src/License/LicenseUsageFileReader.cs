/*
 * Loads a usage file into a typed LicenseUsageFile by the same steps as the certificate reader:
 * read the text, deserialize the signed envelope, verify the signature, then deserialize the inner
 * usage file. Failures become usage-file-specific LicenseViolationReason values in ReadError
 * instead of exceptions. It differs in three places: a missing file yields an empty object with no
 * ReadError, the signature check uses SignProvider.VerifyData without an exception handler, and
 * the inner result is accepted without checking its contents.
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
    public class LicenseUsageFileReader : ILicenseUsageFileReader
    {
        public ILogger Logger { get; }

        public LicenseUsageFileReader(ILogger logger)
        {
            Logger = logger;
        }

        public LicenseUsageFile<TUsageRights> GetLicenseUsageFileFromFilePath<TUsageRights>(string licenseUsageFilePath)
            where TUsageRights : UsageRights, new()
        {
            // A file that does not exist is not an error here; the caller gets an empty object
            // with ReadError left null.
            if (!File.Exists(licenseUsageFilePath))
            {
                return new LicenseUsageFile<TUsageRights>();
            }

            var readResult = ReadUsageFileSignedData(licenseUsageFilePath);

            if (readResult.ViolationReason != null)
            {
                return new LicenseUsageFile<TUsageRights>
                {
                    ReadError = readResult.ViolationReason
                };
            }

            return GetLicenseUsageFileFromSignedData<TUsageRights>(readResult.FileData);
        }

        public LicenseUsageFile<TUsageRights> GetLicenseUsageFileFromSignedData<TUsageRights>(string usageFileSignedData)
            where TUsageRights : UsageRights, new()
        {
            var usageFileSigned = DeserializeUsageFileSignedData(usageFileSignedData);

            // Covers both a failed envelope deserialization, which returns null, and an envelope
            // missing either part.
            if (usageFileSigned?.LicenseUsageFileSerialized == null || usageFileSigned.Signature == null)
            {
                return new LicenseUsageFile<TUsageRights>
                {
                    ReadError = new UsageFileDeserializeSignedDataError()
                };
            }

            // This method does not catch exceptions thrown by VerifyData, so they reach the
            // caller.
            if (!SignProvider.VerifyData(usageFileSigned.LicenseUsageFileSerialized, usageFileSigned.Signature))
            {
                return new LicenseUsageFile<TUsageRights>
                {
                    ReadError = new UsageFileCorrupted()
                };
            }

            var usageFile = DeserializeUsageFileData<TUsageRights>(usageFileSigned.LicenseUsageFileSerialized);

            // Only a null result is mapped to an error; a non-null usage file is returned exactly
            // as deserialized.
            if (usageFile == null)
            {
                usageFile = new LicenseUsageFile<TUsageRights>
                {
                    ReadError = new UsageFileDeserializeDataError()
                };
            }

            return usageFile;
        }

        public LicenseFileReadResult ReadUsageFileSignedData(string licenseUsageFilePath)
        {
            try
            {
                using (StreamReader reader = new StreamReader(licenseUsageFilePath))
                {
                    var fileText = reader.ReadToEnd();

                    // Empty text gets the same UsageFileReadError as a read that throws.
                    return string.IsNullOrEmpty(fileText) ? new LicenseFileReadResult(new UsageFileReadError()) : new LicenseFileReadResult(fileText);
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "ReadUsageFileSignedData error.");
                return new LicenseFileReadResult(new UsageFileReadError());
            }
        }

        /// <summary>
        /// Logs any deserialization exception and returns null, which
        /// GetLicenseUsageFileFromSignedData reports as UsageFileDeserializeSignedDataError.
        /// </summary>
        public LicenseUsageFileSigned DeserializeUsageFileSignedData(string usageFileSignedData)
        {
            try
            {
                return BcSerializer.Deserialize<LicenseUsageFileSigned>(usageFileSignedData);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "DeserializeUsageFileSignedData error.");
                return null;
            }
        }

        private LicenseUsageFile<TUsageRights> DeserializeUsageFileData<TUsageRights>(string licenseUsageFileSerialized) where TUsageRights : UsageRights, new()
        {
            try
            {
                return BcSerializer.Deserialize<LicenseUsageFile<TUsageRights>>(licenseUsageFileSerialized);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "DeserializeUsageFileData error.");
                return null;
            }
        }
    }
}
