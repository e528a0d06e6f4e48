/*
 * Reads and writes a flow server object's data version as text over the source's stream API. A
 * read returns null when no data exists; otherwise it decodes the stream, honouring any byte order
 * mark. A write encodes as UTF-8 without a BOM.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;


namespace ElbeRix.Flow.Server.DataSource.Sources
{

    public static class FlowServerObjectSourceExtensions
    {
        /// <summary>
        /// With throwOnInvalidBytes set, text containing unpaired surrogates makes the write throw
        /// instead of being silently replaced.
        /// </summary>
        private static readonly Encoding _utf8NoBOM = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true);


        public static string GetFlowServerObjectData(this IFlowServerObjectSource source, Guid dataVersionIdentifier)
        {
            // Checks existence first, so missing data comes back as null rather than as an empty
            // string.
            if (!source.HasFlowServerObjectData(dataVersionIdentifier))
            {
                return null;
            }
            using (var stream = source.ReadFlowServerObjectData(dataVersionIdentifier))
            {
                using (var reader = new StreamReader(stream, detectEncodingFromByteOrderMarks: true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public static ValueTask SaveFlowServerObjectData(this IFlowServerObjectSource source, Guid dataVersionIdentifier, string data)
        {
            return source.WriteFlowServerObjectData(dataVersionIdentifier, async stream =>
            {
                // The writer is not disposed, which leaves closing the stream to
                // WriteFlowServerObjectData. FlushAsync is what pushes the buffered text into the
                // stream before the callback completes.
                var writer = new StreamWriter(stream, _utf8NoBOM);
                await writer.WriteAsync(data).ConfigureAwait(false);
                await writer.FlushAsync().ConfigureAwait(false);
            });
        }
    }
}
