/*
 * Version 2 file of license usage entries, identified by a Guid together with a year and a month,
 * with two read-error values. Upgrading an older archive renames the namespace in the type names
 * of both errors, raises the version to 2, and then deserializes the result as the current generic
 * type.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Home.Common.License;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
	public class LicenseUsageFile<TUsageRights> : BcObject where TUsageRights : UsageRights, new()
   {
      /// <summary>
      /// The property initializer runs before the constructor body, so a new file starts with an
      /// empty list rather than null.
      /// </summary>
      public List<LicenseUsage<TUsageRights>> LicenseUsages { get; set; } = new List<LicenseUsage<TUsageRights>>();
      
      public LicenseUsageFile()
      {
	      Version = 2;
      }

      public Guid Key { get; set; }
      public int Year { get; set; }
      public int Month { get; set; }
		public LicenseViolationReason ReadErrorDetectedInFileUpdate { get; set; }
		public LicenseViolationReason ReadError { get; set; }

	   public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
	   {
		   jObject.UpdateSubObjectTypeName(nameof(ReadErrorDetectedInFileUpdate), previousType => previousType.Replace("ElbeRix.Framework", "Elberix.Flow.Home.Common"));
		   jObject.UpdateSubObjectTypeName(nameof(ReadError), previousType => previousType.Replace("ElbeRix.Framework", "Elberix.Flow.Home.Common"));
		   jObject.UpdateBcVersion(2);

		   return BcSerializer.DeserializeArchive<LicenseUsageFile<TUsageRights>>(jObject);
	   }
	}
}
