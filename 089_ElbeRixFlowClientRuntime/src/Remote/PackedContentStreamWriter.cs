/*
 * Writes packed content as {"Data": "..."}, the shape the reader parses inside "Result". It writes
 * the fixed prefix, then the packed object through an escaping writer so it stays inside the JSON
 * string, then the closing quote and brace, and then flushes.
 */
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using System.IO;
using System.Threading.Tasks;
using Json = ElbeRix.Framework.Json;

namespace ElbeRix.Flow.Client.Runtime.Remote
{
    public static class PackedContentStreamWriter
    {
        public static async Task WritePackedContent<T>(TextWriter writer, PackingContext context, T obj, bool forceNonConvertable)
            where T : class, ICanBePacked
        {
            await writer.WriteAsync("{\"Data\": \""); // open data string

            await context.PackAndWrite(obj, new Json.EscapedJsonTextWriter(writer), forceNonConvertable);
            
            await writer.WriteAsync("\"}"); // close data string
            await writer.FlushAsync();
        }
    }
}
