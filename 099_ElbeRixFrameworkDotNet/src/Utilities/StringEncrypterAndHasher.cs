/*
 * Implements IStringEncrypterAndHasher by forwarding encryption and decryption to Crypto and
 * hashing and verification to HashProvider, adding no logic of its own.
 */
using ElbeRix.Cryptography;

namespace ElbeRix.Framework.DotNet.Utilities
{
    public class StringEncrypterAndHasher : IStringEncrypterAndHasher
    {
        public string AESDecryptString(string stringer, string key)
        {
            return Crypto.DecryptStringAES(stringer, key);
        }

        public string AESEncryptString(string stringer, string key)
        {
            return Crypto.EncryptStringAES(stringer, key);
        }

        public string ComputeHash(string key)
        {
            return HashProvider.ComputeHash(key);
        }

        /// <summary>
        /// Takes the plain key and a previously computed hash and returns whatever
        /// HashProvider.VerifyHash reports.
        /// </summary>
        public bool VerifyHash(string key, string hashedKey)
        {
            return HashProvider.VerifyHash(key, hashedKey);
        }
    }

}
