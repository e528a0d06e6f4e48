/*
 * Converts text to a compact Base64 form and back. Encoding turns the string into UTF-8 bytes,
 * gzips them and Base64-encodes the result. Decoding reverses those steps in the opposite order.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ElbeRix.Extensions
{
    public static class StringEx
    {
        public static string CompressAndBase64Encode(this string me)
        {
            // Get utf8 bytes
            byte[] utf8Bytes = Encoding.UTF8.GetBytes(me);

            using (MemoryStream originalStream = new MemoryStream(utf8Bytes))
            using (MemoryStream mem = new MemoryStream())
            {
                // Disposing the gzip stream writes its last block and footer before mem is read;
                // it also closes mem, but MemoryStream.ToArray still returns the bytes.
                using (GZipStream gzip = new GZipStream(mem, CompressionMode.Compress))
                {
                    originalStream.CopyTo(gzip);
                }

                return Convert.ToBase64String(mem.ToArray());
            }
        }

        public static string Base64DecodeAndDecompress(this string me)
        {
            // Get bytes from Base64
            byte[] compressedBytes = Convert.FromBase64String(me);

            using (MemoryStream stream = new MemoryStream(compressedBytes))
            using (MemoryStream mem = new MemoryStream())
            {
                // Malformed Base64 throws FormatException above, and bytes that are not gzip data
                // throw here while CopyTo reads them.
                using (GZipStream gzip = new GZipStream(stream, CompressionMode.Decompress))
                {
                    gzip.CopyTo(mem);
                }

                return Encoding.UTF8.GetString(mem.ToArray());
            }
        }
    }
}
