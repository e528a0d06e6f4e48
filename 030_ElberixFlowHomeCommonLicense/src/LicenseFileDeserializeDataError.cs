/*
 * Reports unreadable certificate contents in the license file at severity 1, yet IsServerCritical
 * still counts it critical.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseFileDeserializeDataError : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to read license certificate contents data";
        }
    }
}
