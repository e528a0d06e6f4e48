/*
 * Version 1 usage rights that hold a user name, an email and an installation type, all as strings.
 * The class can be used as TUsageRights.
 */
using Elberix.Flow.Home.Common.License;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
   public class OfficeUsageRights : UsageRights
   {
      public OfficeUsageRights()
      {
         Version = 1;
      }

      public string UserName { get; set; }
      public string UserEmail { get; set; }
      public string InstallationType { get; set; }
   }
}
