/*
 * Turns strings into Base64 text of gzip-compressed UTF-16 bytes and back, and encrypts or
 * decrypts strings by passing them, with one fixed Secret, to Crypto's AES string methods.
 * Decompress reverses Compress, and the compression pair works apart from the encryption pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Elberix.Framework.Cryptography;
using ElbeRix.Cryptography;
using System.IO.Compression;

namespace Elberix.Flow.Client.Portal2.Services.ApiMessage
{
    public class ApiMessageService : IApiMessageService
    {

        private const string Secret = "<API_MESSAGE_SECRET>";

        public string Compress(string s)
        {
            // Encoding.Unicode is UTF-16 little-endian, so each char becomes two bytes, and a null
            // s throws ArgumentNullException.
            using (MemoryStream memoryStreamInput = new MemoryStream(Encoding.Unicode.GetBytes(s)))
            {
                using (MemoryStream memoryStreamOutput = new MemoryStream())
                {
                    // The GZipStream must be disposed before ToArray, because disposing writes the
                    // final block and the gzip footer.
                    using (GZipStream gZipStream = new GZipStream(memoryStreamOutput, CompressionMode.Compress))
                    {
                        memoryStreamInput.CopyTo(gZipStream);
                    }
                    return Convert.ToBase64String(memoryStreamOutput.ToArray());
                }
            }
        }

        public string Decompress(string s)
        {
            // Input that is not valid Base64 throws FormatException, and the decoded bytes must be
            // gzip data such as Compress produces.
            using (MemoryStream memoryStreamInput = new MemoryStream(Convert.FromBase64String(s)))
            {
                using (MemoryStream memoryStreamOutput = new MemoryStream())
                {
                    using (GZipStream gZipStream = new GZipStream(memoryStreamInput, CompressionMode.Decompress))
                    {
                        gZipStream.CopyTo(memoryStreamOutput);
                    }
                    // This decodes as UTF-16 to match Compress.
                    return Encoding.Unicode.GetString(memoryStreamOutput.ToArray());
                }
            }
        }

        public string Encrypt(string s)
        {
            // Encrypt and Decrypt pass the same Secret constant.
            return Crypto.EncryptStringAES(s, Secret);
        }

        public string Decrypt(string s)
        {
            return Crypto.DecryptStringAES(s, Secret);
        }

    }
}
