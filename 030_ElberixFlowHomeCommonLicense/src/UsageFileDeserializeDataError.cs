/*
 * Reports unreadable usage file data at severity 1; IsServerCritical does not list it.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class UsageFileDeserializeDataError : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to read usage file data";
        }
    }
}
