/*
 * Reports a usage file whose description says it came from a demo license, at severity 1.
 */
namespace Elberix.Flow.Home.Common.License
{
    public class UsageFileNotFromCustomerLicense : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Usage file generated from demo license";
        }
    }
}
