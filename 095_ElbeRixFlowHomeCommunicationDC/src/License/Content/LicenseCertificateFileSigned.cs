/*
 * Version 1 pair of strings: a certificate file in serialized form and its signature.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace ElbeRix.Flow.Home.Communication.DC.License.Content
{
   public class LicenseCertificateFileSigned : BcObject
	{
		public LicenseCertificateFileSigned()
		{
			Version = 1;
		}

		public string LicenseCertificateFileSerialized { get; set; }
		public string Signature { get; set; }
	}
}
