/*
 * Carries either a file's text or the violation reason for a failed read, depending on which
 * constructor runs.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseFileReadResult
    {
        public string FileData { get; set; }

        public LicenseViolationReason ViolationReason { get; set; }

        /// <summary>
        /// Both properties stay null until set.
        /// </summary>
        public LicenseFileReadResult() { }

        public LicenseFileReadResult(string fileData)
        {
            FileData = fileData;
        }

        public LicenseFileReadResult(LicenseViolationReason violationReason)
        {
            ViolationReason = violationReason;
        }
    }
}
