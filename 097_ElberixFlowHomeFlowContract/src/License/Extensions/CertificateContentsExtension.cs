/*
 * Extension methods that classify certificate contents as demo or customer by comparing
 * LicenseType with the predefined demo value. The two results are exact complements, and null
 * contents count as customer, not demo.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.License.Extensions
{
    public static class CertificateContentsExtension
    {
        public static bool IsDemo<TUsageRights>(this CertificateContents<TUsageRights> certificateContents) where TUsageRights : UsageRights, new()
        {
            return certificateContents == null ? false : certificateContents.LicenseType == DictionaryPredefined.LicenseTypes.Items.DEMO;
        }

        public static bool IsCustomer<TUsageRights>(this CertificateContents<TUsageRights> certificateContents) where TUsageRights : UsageRights, new()
        {
            return certificateContents == null ? true : certificateContents.LicenseType != DictionaryPredefined.LicenseTypes.Items.DEMO;
        }
    }
}
