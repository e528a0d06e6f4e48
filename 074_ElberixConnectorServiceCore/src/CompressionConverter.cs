/*
 * Entity Framework value converter that stores strings as gzip-compressed, Base64-encoded text and
 * restores them on read. Compress puts the original UTF-8 byte count in front of the gzip bytes.
 * Decompress reads that count back to size its output buffer.
 */
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System.IO.Compression;

namespace Elberix.Connector.Service.Core;

internal class CompressionConverter : ValueConverter<string, string>
{
    public CompressionConverter(ConverterMappingHints mappingHints)
        : base(
            s => Compress(s),
            s => Decompress(s),
            mappingHints)
    {
    }

    public static string Compress(string text)
    {
        // Compress
        var data = System.Text.Encoding.UTF8.GetBytes(text);
        var compressedStream = new MemoryStream();
        // The stream is left open, so the compressed bytes can still be read after disposing the
        // gzip stream flushes its last block.
        using (var zipStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
        {
            zipStream.Write(data, 0, data.Length);
        }
        compressedStream.Position = 0;

        var compressedData = new byte[compressedStream.Length];
        compressedStream.Read(compressedData, 0, compressedData.Length);

        // We embed the uncompressed length as the first four bytes.
        // It means we can pre-allocate the correct amount of memory during decompression.
        var zipBuffer = new byte[compressedData.Length + 4];
        Buffer.BlockCopy(compressedData, 0, zipBuffer, 4, compressedData.Length);
        // Example: "abc" is 3 UTF-8 bytes, so the first four bytes hold 3 in the machine's byte
        // order, followed by the gzip data.
        Buffer.BlockCopy(BitConverter.GetBytes(data.Length), 0, zipBuffer, 0, 4);

        return Convert.ToBase64String(zipBuffer);
    }

    public static string Decompress(string compressedText)
    {
        // Decompress
        var zipBuffer = Convert.FromBase64String(compressedText);
        using (var memoryStream = new MemoryStream())
        {
            int dataLength = BitConverter.ToInt32(zipBuffer, 0);
            memoryStream.Write(zipBuffer, 4, zipBuffer.Length - 4);

            var buffer = new byte[dataLength];

            memoryStream.Position = 0;
            using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
            {
                int totalRead = 0;
                int read;
                // Reads until the buffer is full or the gzip stream ends. For an empty string the
                // length is 0, the loop never runs and "" is returned.
                while (totalRead < buffer.Length && (read = gZipStream.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                    totalRead += read;
            }

            return System.Text.Encoding.UTF8.GetString(buffer);
        }
    }
}
