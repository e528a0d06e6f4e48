/*
 * Bundles a formatter, writer, type resolver and type converter resolver into a kit that gives out
 * a fresh PackingContext per operation, plus extension methods that run the read and write
 * pipelines on such a context. Reading goes from text through Writer.Read to a dictionary, then
 * Formatter.Deformat to containers, then Unpacker.Unpack to the object. Writing runs Packer.Pack,
 * then Formatter.Format, then Writer.Write or WriteStream. A leading '@' marks text made by the
 * manual converters; the async reader checks for it, and the non-legacy writers emit it. The
 * kit-based read overloads push the kit under IPackingKit, and a caller's context under its static
 * type, before unpacking.
 */
namespace ElbeRix.Framework.Serialization
{
    using System.IO;
    using System.Text;
    using System.Threading.Tasks;
    using ElbeRix.Framework.Serialization.Manual;

    /// <summary>
    /// Checks none of its dependencies itself. PackingContext's constructor throws
    /// ArgumentNullException for a null formatter, writer or type resolver, so a kit built with one
    /// of those null fails only when CreatePackingContext is called.
    /// </summary>
    public class PackingKit : IPackingKit
    {
        private readonly Formatter formatter;

        private readonly Writer writer;

        private readonly IUnpackingTypeResolver typeResolver;

        /// <summary>
        /// Exposed by no property of the kit; it is only handed on to each context, whose
        /// constructor accepts null for it.
        /// </summary>
        private readonly ITypeConverterResolver typeConverterResolver;

        public PackingKit(Formatter formatter, Writer writer, IUnpackingTypeResolver typeResolver, ITypeConverterResolver typeConverterResolver)
        {
            this.formatter = formatter;
            this.writer = writer;
            this.typeResolver = typeResolver;
            this.typeConverterResolver = typeConverterResolver;
        }

        public Formatter Formatter
        {
            get { return this.formatter; }
        }

        public Writer Writer
        {
            get { return this.writer; }
        }

        public IUnpackingTypeResolver TypeResolver
        {
            get { return this.typeResolver; }
        }

        /// <summary>
        /// Every call builds a new context, so pushed contexts and queues are not shared between
        /// operations.
        /// </summary>
        public PackingContext CreatePackingContext()
        {
            return new PackingContext(this.formatter, this.writer, this.typeResolver, this.typeConverterResolver);
        }
    }

    public static class PackingKitExtension
    {
        public static TUnpacked ReadAndUnpack<TUnpacked, TContext>(this IPackingKit kit, string data, TContext context)
            where TUnpacked : class
        {
            using (var sr = new StringReader(data))
                return kit.ReadAndUnpack<TUnpacked, TContext>(sr, context);
        }

        /// <summary>
        /// The context is stored under the static type argument, so unpackers find it with
        /// Peek&lt;TContext&gt;. A null context makes Push throw before the try is entered, so
        /// nothing needs popping in that case.
        /// </summary>
        public static TUnpacked ReadAndUnpack<TUnpacked, TContext>(this IPackingKit kit, TextReader textReader, TContext context)
            where TUnpacked : class
        {
            // The kit is pushed under IPackingKit so unpackers can Peek it.
            var packingContext = kit.CreatePackingContext().Push<IPackingKit>(kit).Push<TContext>(context);
            
            try
            {
                return packingContext.ReadAndUnpack<TUnpacked>(textReader);
            } 
            finally
            {
                // Only TContext is popped; the kit stays on this context, which is discarded
                // anyway.
                packingContext.Pop<TContext>();
            }
        }

        public static TUnpacked ReadAndUnpack<TUnpacked>(this IPackingKit kit, string data)
            where TUnpacked : class
        {
            using (var sr = new StringReader(data))
                return kit.ReadAndUnpack<TUnpacked>(sr);
        }

        /// <summary>
        /// No try/finally is needed: the only pushed item is the kit, and the context is local to
        /// this call.
        /// </summary>
        public static TUnpacked ReadAndUnpack<TUnpacked>(this IPackingKit kit, TextReader textReader)
            where TUnpacked : class
        {
            var packingContext = kit.CreatePackingContext().Push<IPackingKit>(kit);

            return packingContext.ReadAndUnpack<TUnpacked>(textReader);
        }

        public static TUnpacked ReadAndUnpack<TUnpacked>(this PackingContext packingContext, string data)
            where TUnpacked : class
        {
            using (var sr = new StringReader(data))
                return packingContext.ReadAndUnpack<TUnpacked>(sr);
        }

        /// <summary>
        /// Needs a context with a Formatter. The manual-only PackingContext constructor leaves
        /// Formatter null, so a context made that way cannot take this path.
        /// </summary>
        public static TUnpacked ReadAndUnpack<TUnpacked>(this PackingContext packingContext, TextReader reader)
            where TUnpacked : class
        {
            // Steps run in order: Writer parses text into a dictionary, Formatter rebuilds
            // containers, Unpacker builds the object.
            var dict = packingContext.Writer.Read(reader);
            var packed = packingContext.Formatter.Deformat(dict);
            return Unpacker.Unpack<TUnpacked>(packed, packingContext);
        }

        public static TUnpacked ReadAndUnpack<TUnpacked, TContext>(this IPackingKit kit, Stream stream, Encoding encoding, TContext context)
         where TUnpacked : class
        {
            // Disposing the StreamReader also closes the caller's stream.
            using (var ms = new StreamReader(stream, encoding))
                return kit.ReadAndUnpack<TUnpacked, TContext>(ms, context);
        }

        public static TUnpacked ReadAndUnpack<TUnpacked>(this IPackingKit kit, Stream stream, Encoding encoding)
            where TUnpacked : class
        {
            using (var ms = new StreamReader(stream, encoding))
                return kit.ReadAndUnpack<TUnpacked>(ms);
        }

        /// <summary>
        /// Awaitable forms of ReadAndUnpack: text starting with '@' was written by the manual type
        /// converters and is read by them, other text is unpacked as above.
        /// </summary>
        public static ValueTask<TUnpacked> ReadAndUnpackAsync<TUnpacked>(this IPackingKit kit, string data)
            where TUnpacked : class
        {
            // Each call builds its own context, so scopes and queues from earlier calls cannot
            // leak into this read.
            return kit.CreatePackingContext().Push<IPackingKit>(kit).ReadAndUnpackAsync<TUnpacked>(data);
        }

        public static ValueTask<TUnpacked> ReadAndUnpackAsync<TUnpacked>(this IPackingKit kit, string data, PackingContext packingContext)
            where TUnpacked : class
        {
            // The kit is pushed onto the caller's context and is not popped. It stays there after
            // the call, and each further call pushes it again on the same stack.
            return packingContext.Push<IPackingKit>(kit).ReadAndUnpackAsync<TUnpacked>(data);
        }

        public static async ValueTask<TUnpacked> ReadAndUnpackAsync<TUnpacked>(this PackingContext packingContext, string data)
            where TUnpacked : class
        {
            using (var sr = new StringReader(data))
                return await packingContext.ReadAndUnpackAsync<TUnpacked>(sr);
        }

        public static async ValueTask<TUnpacked> ReadAndUnpackAsync<TUnpacked>(this PackingContext packingContext, TextReader reader)
            where TUnpacked : class
        {
            // Peek does not consume the character, so packed text reaches Writer.Read whole. At
            // end of input Peek returns -1, so empty text also takes the packed path. For example,
            // "@abc" takes the manual branch, while "{...}" is unpacked as usual.
            if (reader.Peek() != '@')
                return packingContext.ReadAndUnpack<TUnpacked>(reader);

            // Drops the '@' marker so ReadManual sees only the converter output that PackAndWrite
            // wrote after it.
            reader.Read();
            return (TUnpacked)await packingContext.Writer.ReadManual(reader, packingContext);
        }

        public static void PackAndFastWrite(this IPackingKit kit, ICanBePacked packable, TextWriter writer)
        {
            // Nothing is pushed on this context, so a packer calling Peek<IPackingKit> during Pack
            // throws ProgrammerSanityException.
            PackingContext packingContext = kit.CreatePackingContext();
            PackingContainer packed = Packer.Pack(packable, packingContext);
            // FastWrite takes the container directly and skips the Formatter.
            packingContext.Writer.FastWrite(packed, writer);
        }

        public static string PackAndFastWrite(this IPackingKit kit, ICanBePacked packable)
        {
            var sb = new StringBuilder();

            // The writer is disposed before reading sb, so everything written is in the string.
            using (var sw = new StringWriter(sb))
                kit.PackAndFastWrite(packable, sw);

            return sb.ToString();
        }

        public static string PackAndWrite(this IPackingKit kit, ICanBePacked unpacked)
        {
            var packingContext = kit.CreatePackingContext();
            return packingContext.PackAndWrite(unpacked);
        }

        /// <summary>
        /// Mirrors ReadAndUnpack(PackingContext, TextReader) in reverse. Like that method, it needs
        /// a context built with a Formatter.
        /// </summary>
        public static string PackAndWrite(this PackingContext context, ICanBePacked unpacked)
        {
            var packed = Packer.Pack(unpacked, context);
            var dict = context.Formatter.Format(packed, context.Writer);
            return context.Writer.Write(dict);
        }

        /// <summary>
        /// Writes type convertable objects by their manual converters, marked by a leading '@',
        /// unless the legacy format is asked for.
        /// </summary>
        public static async Task<string> PackAndWrite(this IPackingKit kit, ICanBePacked unpacked, bool legacy)
        {
            var packingContext = kit.CreatePackingContext();
            // When legacy is true the test short-circuits, so even a type convertable object is
            // packed through the Formatter rather than its manual converter.
            if (legacy || !(unpacked is ITypeConvertable convertable))
                return packingContext.PackAndWrite(unpacked);

            // The '@' prefix is what ReadAndUnpackAsync tests to choose ReadManual, so text
            // written here round-trips through that method.
            return "@" + await packingContext.Writer.WriteManual(convertable, packingContext);
        }

        public static async Task PackAndWrite(this PackingContext context, ICanBePacked unpacked, TextWriter writer, bool forceNonConvertable)
        {
            // forceNonConvertable plays the same role as legacy in the string overload. In both
            // branches the caller's writer is only written to and is never disposed here.
            if (forceNonConvertable || !(unpacked is ITypeConvertable convertable))
            {
                var packed = Packer.Pack(unpacked, context);
                context.Writer.WriteStream(context.Formatter.Format(packed, context.Writer), writer);
                return;
            }

            // The marker goes out before the converter output, matching the reader, which consumes
            // exactly one character before calling ReadManual.
            await writer.WriteAsync('@');
            await context.Writer.WriteManual(convertable, writer, context);
        }

        public static void PackAndWrite(this IPackingKit kit, ICanBePacked unpacked, Stream stream)
        {
            // Like the other write paths, this context has no kit pushed, and it is discarded
            // after the call.
            var packingContext = kit.CreatePackingContext();
            packingContext.PackAndWrite(unpacked, stream);
        }

        public static void PackAndWrite(this PackingContext context, ICanBePacked unpacked, Stream stream)
        {
            // Packing and formatting finish before the StreamWriter is opened, so if either
            // throws, the caller's stream stays open and untouched.
            var packed = Packer.Pack(unpacked, context);
            var dict = context.Formatter.Format(packed, context.Writer);

            // Disposing the StreamWriter flushes the UTF-8 output and also closes the caller's
            // stream.
            using (var writer = new StreamWriter(stream, Encoding.UTF8))
                context.Writer.WriteStream(dict, writer);
        }
    }
}
