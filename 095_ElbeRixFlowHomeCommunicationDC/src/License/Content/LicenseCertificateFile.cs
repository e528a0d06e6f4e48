/*
 * Generic version 2 container that pairs certificate contents for a usage-rights type with a
 * read-error value. An older archive is upgraded by renaming a namespace in the stored type name
 * of the error. A downgrade to version 1 drops the error.
 */
using Elberix.Flow.Home.Common.License;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
   public class LicenseCertificateFile<TUsageRights> : BcObject, IDcSerializable where TUsageRights : UsageRights, new()
   {
      public LicenseCertificateFile()
      {
         Version = 2;
      }
		public CertificateContents<TUsageRights> Contents { get; set; }
		public LicenseViolationReason ReadError { get; set; }
      public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
      {
         // The type name is rewritten before deserializing, so it matches the current namespace.
         // For example, ElbeRix.Framework.X becomes Elberix.Flow.Home.Common.X. The replace is
         // case-sensitive and changes every occurrence.
         jObject.UpdateSubObjectTypeName(nameof(ReadError), previousType => previousType.Replace("ElbeRix.Framework", "Elberix.Flow.Home.Common"));
         jObject.UpdateBcVersion(2);
         
         return BcSerializer.DeserializeArchive<LicenseCertificateFile<TUsageRights>>(jObject);
      }

      public object ToPreviousVersion(int version)
      {
         // Version 1 is the only supported target, and any other number throws. Contents is passed
         // as the same object reference, not a copy, and ReadError is left unset.
         if (version == 1)
         {
            return new LicenseCertificateFile<TUsageRights>
            {
               Contents = Contents,
               Version = 1
            };
         }

         throw new System.Exception($"{nameof(CertificateContents<TUsageRights>)} - unable to find version {version}");
      }
   }
}
