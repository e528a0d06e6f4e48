using System.Security.Cryptography;

namespace Elberix.Connector.Shared
{
	/// <summary>
	/// Reads and writes RSA keys in the XML form the partners exchange.
	/// </summary>
	public static class RsaXmlExtensions
	{
		public static void FromXmlString2(this RSA rsa, string xmlString) => rsa.FromXmlString(xmlString);

		public static string ToXmlString2(this RSA rsa, bool includePrivateParameters) => rsa.ToXmlString(includePrivateParameters);
	}
}
