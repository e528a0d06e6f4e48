/*
 * Reports unreadable signed license data at severity 1; IsServerCritical counts it as critical
 * regardless.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseFileDeserializeSignedDataError : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to read license data";
        }
    }
}
