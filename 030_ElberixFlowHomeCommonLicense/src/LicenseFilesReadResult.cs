/*
 * Pairs the read result of the license file with that of the usage file.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseFilesReadResult
    {
        public LicenseFileReadResult LicenseFileReadResult { get; set; }

        public LicenseFileReadResult UsageFileReadResult { get; set; }
    }
}
