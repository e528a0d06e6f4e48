/*
 * Reports a license file used without its usage file, at severity 2; IsServerCritical does not
 * list it.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseFileWithoutUsageFile : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License file was used without usage file";
        }
    }
}
