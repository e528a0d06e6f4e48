/*
 * Holds either signed license data or an error message.
 */
namespace ElbeRix.Flow.Home.Client.License
{
    public class LicenseDownloadResult
    {
        public string LicenseFileSignedDataOrNull { get; set; }

        public string LicenseGenerateErrorOrNull { get; set; }
    }
}
