/*
 * Extension methods that inspect a usage file's LicenseUsages list. The certificate id and the
 * customer check both rely on LastCustomerLicenseUsage, which picks the latest entry whose
 * certificate is present and not a demo. The final check looks for any entry flagged IsFinal.
 */
using System.Linq;
using ElbeRix.Flow.Home.Communication.DC.License.Content;

namespace Elberix.License.Extensions
{
    public static class LicenseUsageFileExtension
    {
        public static int LicenseCertificateId<TUsageRights>(this LicenseUsageFile<TUsageRights> licenseUsageFile)
             where TUsageRights : UsageRights, new()
        {

            // Yields 0 when there is no customer usage, or when its certificate or contents are
            // null.
            return LastCustomerLicenseUsage<TUsageRights>(licenseUsageFile)?.LicenseCertificate?.Contents?.Id ?? 0;
        }

        public static bool IsFromCustomerLicense<TUsageRights>(this LicenseUsageFile<TUsageRights> licenseUsageFile)
             where TUsageRights : UsageRights, new()
        {
            return LastCustomerLicenseUsage<TUsageRights>(licenseUsageFile) != null;
        }
        public static bool ContainsFinalLicenseUsage<TUsageRights>(this LicenseUsageFile<TUsageRights> licenseUsageFile)
           where TUsageRights : UsageRights, new()
        {
            // LicenseUsages must be non-null; an empty list gives false.
            return licenseUsageFile.LicenseUsages.FirstOrDefault(u => u.IsFinal) != null;
        }

        static LicenseUsage<TUsageRights> LastCustomerLicenseUsage<TUsageRights>(this LicenseUsageFile<TUsageRights> licenseUsageFile)
           where TUsageRights : UsageRights, new()
        {
            // An entry whose certificate has null Contents still counts as customer, because
            // IsCustomer treats null contents as non-demo.
            return licenseUsageFile.LicenseUsages.LastOrDefault(u =>
                u.LicenseCertificate != null && u.LicenseCertificate.Contents.IsCustomer());
        }
    }
}
