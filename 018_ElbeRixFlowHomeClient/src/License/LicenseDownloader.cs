/*
 * Builds license requests for a Flow server and sends them through a new RemoteLicenseWrapper for
 * each call, returning a LicenseDownloadResult. On the download path, the path-based overload
 * first reads the previous usage file and then the current license file through path delegates. It
 * passes both read results to the second overload. That overload stops at the first file that
 * reports a violation, and otherwise sends a generate request with both files' data. Both download
 * overloads catch exceptions and return them as error results under the DOWNLOAD_ERROR prefix.
 */
namespace ElbeRix.Flow.Home.Client.License
{
    using Microsoft.Extensions.Logging;
    using Elberix.FlowHome.Flow.Contract.Communication;
    using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Flow;
    using Elberix.FlowHome.Flow.Contract.License;
    using ElbeRix.Framework;
    using System;
    using System.IO;

    public class LicenseDownloader
    {
        private ILogger Logger { get; }

        public LicenseDownloader(ILogger logger)
        {
            this.Logger = logger;
        }

        /// <summary>
        /// Prefix shared by every download error message, whether it comes from a file violation, a
        /// remote failure or an exception.
        /// </summary>
        private const string DOWNLOAD_ERROR = "Download license error - ";

        public LicenseDownloadResult CreateDemoFlowServerLicenseData(string flowHomeAddress, NcAssemblyVersion flowServerVersion, string licenseKey)
        {
            var request = new FlowHomeCreateDemoLicenseRequest
            {
                Key = licenseKey,
                FlowVersion = flowServerVersion.VersionInfo
            };

            // explicit no automatic retry for security reasons, only users should be able to request demo licenses

            return new RemoteLicenseWrapper(flowHomeAddress, this.Logger).CreateDemoFlowServerLicenseData("Create demo license error - ", request);
        }

        /// <summary>
        /// The server path goes into the request next to the key and version, so the request names
        /// the server installation it is for.
        /// </summary>
        public LicenseDownloadResult CreateCustomerFlowServerLicenseData(string flowHomeAddress, string flowServerPath, NcAssemblyVersion flowServerVersion, string licenseKey)
        {
            var request = new FlowHomeCreateCustomerLicenseRequest
            {
                Key = licenseKey,
                FlowVersion = flowServerVersion.VersionInfo,
                FlowServerPath = flowServerPath
            };

            return new RemoteLicenseWrapper(flowHomeAddress, this.Logger).CreateCustomerFlowServerLicenseData("Create customer license error - ", request);
        }

        /// <summary>
        /// This overload never passes isAutoUpdate, so its requests always carry the default of
        /// true.
        /// </summary>
        public LicenseDownloadResult DownloadLicense(string flowHomeAddress, string flowServerPath, NcAssemblyVersion flowServerVersion, Func<string> getPreviousLicenseUsageFilePath, Func<string> getLicenseFilePath, DateTime serverTime)
        {
            try
            {
                // The usage file is read before the license file. An exception in either read
                // skips the remote call and reaches the catch below.
                var usageFileReadResult = this.GetUsageFileSignedData(getPreviousLicenseUsageFilePath);
                var licenseFileReadResult = this.GetLicenseFileSignedData(getLicenseFilePath);

                // Calls the overload that takes the already-read file results.
                return this.DownloadLicense(flowHomeAddress, flowServerPath, flowServerVersion, usageFileReadResult, licenseFileReadResult, serverTime);
            }
            catch (Exception e)
            {
                this.Logger.LogError(e, DOWNLOAD_ERROR);
                return new LicenseDownloadResult { LicenseGenerateErrorOrNull = DOWNLOAD_ERROR + e.Message };
            }
        }

        /// <summary>
        /// Callers that have read the files themselves can use this overload directly and set
        /// isAutoUpdate to false.
        /// </summary>
        public LicenseDownloadResult DownloadLicense(string flowHomeAddress, string flowServerPath, NcAssemblyVersion flowServerVersion, LicenseFileReadResult usageFileReadResult, LicenseFileReadResult licenseFileReadResult, DateTime serverTime, bool isAutoUpdate = true)
        {
            try
            {
                // The usage file is checked first, so if both files have violations only the usage
                // file's reason is reported.
                if (usageFileReadResult.ViolationReason != null)
                    return this.CreateLicenseDownloadError(usageFileReadResult);

                if (licenseFileReadResult.ViolationReason != null)
                    return this.CreateLicenseDownloadError(licenseFileReadResult);

                // Both files' FileData values are sent as they were read. A missing usage file
                // therefore sends an empty string.
                var requestPost = new FlowHomeGenerateLicenseRequest
                {
                    LicenseFileSignedData = licenseFileReadResult.FileData,
                    UsageFileSignedData = usageFileReadResult.FileData,
                    ServerTime = serverTime,
                    FlowVersion = flowServerVersion.VersionInfo,
                    IsAutoUpdate = isAutoUpdate,
                    FlowServerPath = flowServerPath
                };

                // Remote failures and exceptions inside the call are turned into results by
                // LicenseClientHelper with the same prefix.
                return new RemoteLicenseWrapper(flowHomeAddress, this.Logger)
                    .GenerateFlowServerLicenseData(DOWNLOAD_ERROR, requestPost);
            }
            catch (Exception e)
            {
                this.Logger.LogError(e, DOWNLOAD_ERROR);
                return new LicenseDownloadResult { LicenseGenerateErrorOrNull = DOWNLOAD_ERROR + e.Message };
            }
        }

        public LicenseFileReadResult GetUsageFileSignedData(Func<string> getPreviousLicenseUsageFilePath)
        {
            var previousLicenseUsageFilePath = getPreviousLicenseUsageFilePath.Invoke();
            // No path, or a path to a file that does not exist, is treated as having no earlier
            // usage. It returns an empty result instead of an error.
            if (string.IsNullOrEmpty(previousLicenseUsageFilePath) || !File.Exists(previousLicenseUsageFilePath))
            {
                return new LicenseFileReadResult(string.Empty);
            }

            return new LicenseUsageFileReader(this.Logger).ReadUsageFileSignedData(previousLicenseUsageFilePath);
        }

        public LicenseFileReadResult GetLicenseFileSignedData(Func<string> getLicenseFilePath)
        {
            // Unlike the usage file, this path goes to the reader with no existence check here, so
            // the reader decides how a missing file is handled.
            return new LicenseCertificateFileReader(this.Logger).ReadLicenseSignedData(getLicenseFilePath.Invoke());
        }

        private LicenseDownloadResult CreateLicenseDownloadError(LicenseFileReadResult fileReadResult)
        {
            // The message joins the prefix with the violation's Description text, and it is logged
            // before being returned.
            string errorMsg = DOWNLOAD_ERROR + fileReadResult.ViolationReason.Description();
            this.Logger.LogError(errorMsg);
            return new LicenseDownloadResult { LicenseGenerateErrorOrNull = errorMsg };
        }
    }
}
