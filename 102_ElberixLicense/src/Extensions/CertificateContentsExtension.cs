/*
 * Extension methods that sort certificate contents by their LicenseType string. "Demo" counts as
 * demo, and any other value, a null type or null contents counts as customer, so exactly one of
 * the two checks is true for any input.
 */
using ElbeRix.Flow.Home.Communication.DC.License.Content;

namespace Elberix.License.Extensions
{
    public static class CertificateContentsExtension
    {
        public static bool IsDemo<TUsageRights>(this CertificateContents<TUsageRights> certificateContents)
             where TUsageRights : UsageRights, new()
        {
            return certificateContents?.LicenseType == "Demo";
        }

        public static bool IsCustomer<TUsageRights>(this CertificateContents<TUsageRights> certificateContents)
             where TUsageRights : UsageRights, new()
        {
            return certificateContents == null || certificateContents.LicenseType != "Demo";
        }
    }
}
