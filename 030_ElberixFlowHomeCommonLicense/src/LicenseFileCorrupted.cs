/*
 * Reports a corrupted license file at severity 2; IsServerCritical lists it among the file
 * reasons.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class LicenseFileCorrupted : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License file is corrupted";
        }
    }
}
