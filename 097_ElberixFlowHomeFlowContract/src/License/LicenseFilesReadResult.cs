/*
 * Pairs the read results of a license file and a usage file.
 */
namespace Elberix.FlowHome.Flow.Contract.License
{
    public class LicenseFilesReadResult
    {
        public LicenseFileReadResult LicenseFileReadResult { get; set; }

        public LicenseFileReadResult UsageFileReadResult { get; set; }
    }
}
