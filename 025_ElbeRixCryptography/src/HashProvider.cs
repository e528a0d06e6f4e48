using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace ElbeRix.Cryptography
{
    /// <summary>
    /// Provides computation of salted sha512 hashes.
    /// </summary>
    public class HashProvider
    {
        /// <summary>
        /// Computes a salted hash with random salt bytes. The result is the 64 byte hash of the UTF8 plain text + salt, followed by the salt bytes, as base64.
        /// </summary>
        public static string ComputeHash(string plainText)
        {
            // Each call draws a new salt, so equal texts give different results. Check them with
            // VerifyHash, not by comparing strings.
            var salt = GenerateRandomSaltBytes();
            return ComputeHash(plainText, salt);
        }

        /// <summary>
        /// Verifies a hash value whose first 64 bytes are the sha512 hash and whose remaining bytes are the salt, by recomputing the hash of the plaintext + salt bytes in utf8.
        /// </summary>
        public static bool VerifyHash(string plainText, string hashValue)
        {
            const int hashLength = 64; // SHA512
            // Malformed base64 throws FormatException here rather than returning false.
            var hashValueBytes = Convert.FromBase64String(hashValue);

            if (hashValueBytes.Length < hashLength)
                return false;

            // The salt is whatever follows the 64 hash bytes, so salts of any length verify.
            // Exactly 64 bytes gives an empty salt.
            var saltBytes = new byte[hashValueBytes.Length - hashLength];

            for (var i = 0; i < saltBytes.Length; i++)
            {
                saltBytes[i] = hashValueBytes[hashLength + i];
            }

            var expectedHashString = ComputeHash(plainText, saltBytes);

            // Comparing base64 strings works because ComputeHash appends the same salt after the
            // hash, so equal hash bytes give an identical string.
            return (hashValue == expectedHashString);
        }

        /// <summary>
        /// Computes a salted hash. The result is the 64 byte hash of the UTF8 plain text + salt, followed by the salt bytes, as base64.
        /// </summary>
        public static string ComputeHash(string plainText, IReadOnlyList<byte> saltBytes)
        {
            // Convert plain text into a byte array.
            plainText = plainText ?? string.Empty;

            // Null became an empty string above, so null and "" hash alike.
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // Allocate array, which will hold plain text and salt.
            var plainTextWithSaltBytes = new byte[plainTextBytes.Length + saltBytes.Count];

            // Copy plain text bytes into resulting array.
            for (int i = 0; i < plainTextBytes.Length; i++)
                plainTextWithSaltBytes[i] = plainTextBytes[i];

            // Append salt bytes to the resulting array.
            for (int i = 0; i < saltBytes.Count; i++)
                plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];

            var hash = new SHA512CryptoServiceProvider();

            // Compute hash value of our plain text with appended salt.
            var hashBytes = hash.ComputeHash(plainTextWithSaltBytes);

            // Create array which will hold hash and original salt bytes.
            var hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Count];

            // Copy hash bytes into resulting array.
            for (int i = 0; i < hashBytes.Length; i++)
                hashWithSaltBytes[i] = hashBytes[i];

            // Append salt bytes to the result.
            for (int i = 0; i < saltBytes.Count; i++)
                hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];

            // Convert result into a base64-encoded string.
            var hashValue = Convert.ToBase64String(hashWithSaltBytes);

            // Return the result.
            return hashValue;
        }

        /// <summary>
        /// Generates between 4 and 7 random non-zero salt bytes
        /// </summary>
        private static byte[] GenerateRandomSaltBytes()
        {
            // The upper bound is exclusive, giving 4 to 7 bytes. For example, a 5 byte salt makes
            // 69 bytes in total, which is 92 base64 characters.
            var saltBytes = new byte[new Random().Next(4, 8)];
            var rng = new RNGCryptoServiceProvider();
            rng.GetNonZeroBytes(saltBytes);
            return saltBytes;
        }
    }
}
