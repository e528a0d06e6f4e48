using ElbeRix.Cryptography;

namespace Elberix.Connector.Shared.Utility
{
	/// <summary>
	/// AES string encryption with a shared secret, handed on to ElbeRix.Cryptography.
	/// </summary>
	public static class Cryptography
	{
		public static string EncryptStringAES(string plainText, string sharedSecret) => Crypto.EncryptStringAES(plainText, sharedSecret);

		public static string DecryptStringAES(string cipherText, string sharedSecret) => Crypto.DecryptStringAES(cipherText, sharedSecret);
	}
}
