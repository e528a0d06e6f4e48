/*
 * Result of reading a license or usage file as text. Each constructor sets either FileData or
 * ViolationReason, and readers test ViolationReason first, using FileData only when it is null.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.License
{
    public class LicenseFileReadResult
    {
        public string FileData { get; set; }

        public LicenseViolationReason ViolationReason { get; set; }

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
