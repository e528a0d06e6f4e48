/*
 * Holds shared helpers for license calls. One writes signed license data to a file. The other runs
 * a remote license call and turns its outcome or exception into a LicenseDownloadResult, logging
 * any error first.
 */
namespace ElbeRix.Flow.Home.Client.License
{
    using Microsoft.Extensions.Logging;
    using Elberix.FlowHome.Flow.Contract.Communication;
    using Elberix.FlowHome.Flow.Contract.Communication.Dto.License;
    using System;
    using System.IO;

    public class LicenseClientHelper
    {
        private ILogger Logger { get; }

        public LicenseClientHelper(ILogger logger)
        {
            this.Logger = logger;
        }

        /// <summary>
        /// StreamWriter on a path creates the file or replaces its whole content, and WriteLine
        /// adds a line break after the data.
        /// </summary>
        public void OverrideLicenseFile(string licenseFileSignedData, string licenseFilePath)
        {
            using (var stream = new StreamWriter(licenseFilePath))
                stream.WriteLine(licenseFileSignedData);
        }

        /// <summary>
        /// Exactly one property of the result is set: the signed data on success, or the error text
        /// on a failure or an exception.
        /// </summary>
        internal LicenseDownloadResult CallRemoteLicense(string errorPrefix, Func<FlowHomeResponse<FlowHomeLicenseResponse>> callRemoteLicenseFunc)
        {
            try
            {
                var response = callRemoteLicenseFunc.Invoke();
                if (response.IsSuccess)
                {
                    return new LicenseDownloadResult { LicenseFileSignedDataOrNull = response.Result.LicenseCertificateFileSignedSerialized };
                }

                // For example, prefix "Download license error - " and failure error "expired" give
                // "Download license error - expired".
                string errorMsg = errorPrefix + response.Failure.Error;
                this.Logger.LogError(errorMsg);
                return new LicenseDownloadResult { LicenseGenerateErrorOrNull = errorMsg };
            }
            catch (Exception e)
            {
                // Exceptions from the delegate are logged and returned as data, so callers never
                // see them thrown from here.
                this.Logger.LogError(e, errorPrefix);
                return new LicenseDownloadResult { LicenseGenerateErrorOrNull = errorPrefix + e.Message };
            }
        }
    }
}
