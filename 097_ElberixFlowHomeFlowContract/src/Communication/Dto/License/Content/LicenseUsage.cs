/*
 * Couples one license certificate with its CertificateUsageState, both typed by the same
 * UsageRights subclass, plus an IsFinal flag. LicenseUsageFile holds a list of these, and Version
 * is 1.
 */
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class LicenseUsage<TUsageRights> : BcObject where TUsageRights : UsageRights, new()
    {
        public LicenseUsage()
        {
            Version = 1;
        }

        public bool IsFinal { get; set; }

        public LicenseCertificateFile<TUsageRights> LicenseCertificate { get; set; }

        public CertificateUsageState<TUsageRights> CertificateUsageState { get; set; }
    }
}
