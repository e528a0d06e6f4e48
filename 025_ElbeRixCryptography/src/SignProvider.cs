/*
 * Signs strings with RSA over SHA-512 and returns the signatures as Base64, then checks them
 * against one of two static providers: one loaded from an XML key and used for both signing and
 * verifying, and one holding only a public key, for data signed elsewhere. Text becomes bytes
 * through one shared ASCII encoder. Both providers are built once, on first use of the class.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Elberix.Framework.Cryptography
{
    public class SignProvider
    {
        /// <summary>
        /// Characters outside ASCII encode as '?', so strings that differ only in such characters
        /// sign and verify alike.
        /// </summary>
        private static ASCIIEncoding ByteConverter { get; } = new ASCIIEncoding();

        private static RSACryptoServiceProvider RsaProvider { get; } = CreateRsaProvider();

        private static RSACryptoServiceProvider CloadPublicRsaProvider { get; } = CreateCloadPublicRsaProvider();

        public static string SignData(string data)
        {
            byte[] originalBytes = ByteConverter.GetBytes(data);
            return Convert.ToBase64String(RsaProvider.SignData(originalBytes, new SHA512CryptoServiceProvider()));
        }

        public static bool VerifyData(string data, string signature)
        {
            byte[] originalBytes = ByteConverter.GetBytes(data);
            // Invalid Base64 throws FormatException rather than returning false.
            byte[] signatureBytes = Convert.FromBase64String(signature);
            return RsaProvider.VerifyData(originalBytes, new SHA512CryptoServiceProvider(), signatureBytes);
        }

        /// <summary>
        /// Uses the caller's provider, which must hold a private key, rather than either static
        /// provider.
        /// </summary>
        public static string SignCloadData(RSACryptoServiceProvider cloadRsaProvider, string data)
        {
            byte[] originalBytes = ByteConverter.GetBytes(data);
            return Convert.ToBase64String(cloadRsaProvider.SignData(originalBytes, new SHA512CryptoServiceProvider()));
        }

        public static bool VerifyCloudData(string data, string signature)
        {
            byte[] originalBytes = ByteConverter.GetBytes(data);
            byte[] signatureBytes = Convert.FromBase64String(signature);
            return CloadPublicRsaProvider.VerifyData(originalBytes, new SHA512CryptoServiceProvider(), signatureBytes);
        }

        private static RSACryptoServiceProvider CreateRsaProvider()
        {
            RSACryptoServiceProvider RsaProvider = new RSACryptoServiceProvider();
            RsaProvider.FromXmlString("PRIVATE_RSA_KEY_XML_PLACEHOLDER");
            return RsaProvider;
        }

        private static RSACryptoServiceProvider CreateCloadPublicRsaProvider()
        {
            RSACryptoServiceProvider CloadRsaProvider = new RSACryptoServiceProvider();
            // Only modulus and exponent are given, so this provider can verify but not sign.
            CloadRsaProvider.FromXmlString("<RSAKeyValue><Modulus>vqJXpL0GNKGU2bekcrB7WG9ouRG6jCmHTGclcfd4FWlX166y4GC2DumwNvs82H6hKR6YEHcgOyX+WazJ9khwp5OFxolZMimX4qsmMtJNW9FLuySOh5UjmnJ7Y+aaBDqxdL1CjHzcve2vs7+ui0eYFNeJ3T5EinzJb4ksqe7BG5s=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
            return CloadRsaProvider;
        }
    }
}
