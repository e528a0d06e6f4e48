/*
 * Queries over a license usage file's LicenseUsages. LicenseCertificateId and
 * IsFromCustomerLicense both rely on the private helper that finds the last usage whose
 * certificate contents count as a customer license. ContainsFinalLicenseUsage looks for any usage
 * flagged final.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using System.Linq;

namespace Elberix.FlowHome.Flow.Contract.License.Extensions
{
    public static class LicenseUsageFileExtension
    {
        public static int LicenseCertificateId<TUsageRights>(this LicenseUsageFile<TUsageRights> licenseUsageFile)
            where TUsageRights : UsageRights, new()
        {
            // The null-conditional chain falls back to 0 when there is no customer usage or when
            // its certificate or contents are null.
            return LastCustomerLicenseUsage(licenseUsageFile)?.LicenseCertificate?.Contents?.Id ?? 0;
        }

        public static bool IsFromCustomerLicense<TUsageRights>(this LicenseUsageFile<TUsageRights> licenseUsageFile)
            where TUsageRights : UsageRights, new()
        {
            return LastCustomerLicenseUsage(licenseUsageFile) != null;
        }

        public static bool ContainsFinalLicenseUsage<TUsageRights>(this LicenseUsageFile<TUsageRights> licenseUsageFile)
            where TUsageRights : UsageRights, new()
        {
            return licenseUsageFile.LicenseUsages.FirstOrDefault(u => u.IsFinal) != null;
        }

        private static LicenseUsage<TUsageRights> LastCustomerLicenseUsage<TUsageRights>(this LicenseUsageFile<TUsageRights> licenseUsageFile)
            where TUsageRights : UsageRights, new()
        {
            // LastOrDefault picks the latest matching entry in list order, so when there are two
            // customer usages, the second one's certificate wins.
            return licenseUsageFile.LicenseUsages.LastOrDefault(u => u.LicenseCertificate != null && u.LicenseCertificate.Contents.IsCustomer());
        }
    }
}
