/*
 * Version 1 pair of strings: a usage file in serialized form and its signature.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
   public class LicenseUsageFileSigned : BcObject
	{
		public LicenseUsageFileSigned()
		{
         Version = 1;
		}

		public string LicenseUsageFileSerialized { get; set; }
		public string Signature { get; set; }
	}
}
