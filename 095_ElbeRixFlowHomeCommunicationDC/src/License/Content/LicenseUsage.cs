/*
 * Version 1 entry that pairs a license certificate with its usage state for the same usage-rights
 * type, plus an IsFinal flag.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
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
