/*
 * Compresses and decompresses data with GZip entirely in memory, returning MemoryStreams rewound
 * to their start for reading.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Framework.DotNet.Storage
{
    public static class StreamCompressor
    {
        public static async ValueTask<Stream> Compress(Func<Stream, ValueTask> writer)
        {
            var interimStream = new MemoryStream();

            await writer(interimStream);

            // Copying the buffered bytes into a new stream yields one positioned at the start,
            // whatever position writer left interimStream at.
            var input = new MemoryStream(interimStream.ToArray());
            input.Seek(0, SeekOrigin.Begin);

            var compressed = new MemoryStream();
            // leaveOpen keeps compressed usable after the GZip stream is disposed, which is when
            // the GZip footer is written.
            using (var zip = new GZipStream(compressed, CompressionLevel.Optimal, leaveOpen: true))
            {
                await input.CopyToAsync(zip);
            }

            compressed.Seek(0, SeekOrigin.Begin);
            return compressed;
        }

        /// <summary>
        /// Reads from the current position of compressed to its end and leaves that stream open for
        /// the caller.
        /// </summary>
        public static Stream Decompress(Stream compressed)
        {
            var output = new MemoryStream();

            using (var decompressionStream = new GZipStream(compressed, CompressionMode.Decompress, leaveOpen: true))
            {
                decompressionStream.CopyTo(output);
            }
            
            output.Seek(0, SeekOrigin.Begin);
            return output;
        }
    }
}
