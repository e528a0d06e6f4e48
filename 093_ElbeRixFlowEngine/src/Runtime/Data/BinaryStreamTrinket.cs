/*
 * Wraps binary content held by an ITreasurer as a trinket. The bytes stay in storage, and the
 * trinket carries only the Treasure handle and the treasurer needed to open it again. FromStream
 * copies an input stream into a new treasure through SaveTreasure and then builds the instance
 * through FromTreasure. Read and ToByteArray reopen the content through the same treasurer.
 * Equality, hashing, ordering, native conversion and JSON output all use Treasure.Identity, so two
 * instances with the same identity count as equal whatever treasurer they hold. Unpacking takes
 * the treasurer from the PackingContext, so one must be on that context first.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data.Packed;
using ElbeRix.Framework.Json.JsonWrappers;
using ElbeRix.Framework.Serialization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using static ElbeRix.Framework.Util.Monads;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public sealed class BinaryStreamTrinket : SimpleTrinket, ICanBePacked
    {
        public static async Task<BinaryStreamTrinket> FromStream(Stream input, ITreasurer treasurer)
        {
            // The callback copies the input from its current position to its end into the storage
            // stream; the input is not disposed here.
            var treasure = await treasurer.SaveTreasure(async s =>
            {
                await input.CopyToAsync(s);
            });

            return FromTreasure(treasure, treasurer);
        }

        public static BinaryStreamTrinket FromTreasure(Treasure treasure, ITreasurer treasurer)
        {
            return new BinaryStreamTrinket(treasure, treasurer);
        }

        public ITreasurer Treasurer { get; set; }

        public Treasure Treasure { get; set; }

        private BinaryStreamTrinket(Treasure treasure, ITreasurer treasurer)
        {
            Treasure = treasure;
            Treasurer = treasurer;
        }

        public override IAsyncEnumerable<Treasure> FindTreasures()
        {
            // The only treasure this trinket references is its own, so the sequence has exactly
            // one element.
            return Yield(Treasure).ToAsyncEnumerable();
        }

        public override int CompareTo(object obj)
        {
            // The cast accepts only another BinaryStreamTrinket; ordering then follows the
            // identity values.
            BinaryStreamTrinket otherBinary = (BinaryStreamTrinket)obj;
            return Treasure.Identity.Value.CompareTo(otherBinary.Treasure.Identity.Value);
        }

        public override object ToNativeType()
        {
            return Treasure.Identity;
        }

        public override int GetHashCode()
        {
            return Treasure.Identity.GetHashCode();
        }

        public override void WriteValue(JsonWriterWrapper writer)
        {
            // The JSON holds a reference string, "$binary:" followed by the identity, never the
            // content itself.
            writer.WriteValue($"$binary:{Treasure.Identity}");
        }

        public override bool TryParseDateTime(out DateTimeTrinket dateTime)
        {
            dateTime = null;
            return false;
        }

        public override bool TryParseNumber(out NumericTrinket numeric)
        {
            numeric = null;
            return false;
        }

        public override bool Equals(object obj)
        {
            return obj is BinaryStreamTrinket bStream && bStream.Treasure.Identity == Treasure.Identity;
        }

        public async Task<byte[]> ToByteArray()
        {
            // Both streams are disposed once the copy ends, and the whole content is buffered in
            // memory before the array is returned.
            using (var stream = await Treasurer.OpenTreasure(Treasure))
            using (var memory = new MemoryStream())
            {
                await stream.CopyToAsync(memory);
                return memory.ToArray();
            }
        }

        public Task<Stream> Read()
        {
            // The caller owns the returned stream and must dispose it.
            return Treasurer.OpenTreasure(Treasure);
        }

        public PackingContainer Pack(PackingContext context)
        {
            return new PackedBinaryStreamTrinket { Treasure = context.Pack(Treasure) };
        }

        public override T Accept<T>(ITrinketVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Chains to the private constructor with the unpacked treasure and the ITreasurer
        /// currently on top of the context.
        /// </summary>
        public BinaryStreamTrinket(PackedBinaryStreamTrinket packed, PackingContext context)
            : this(context.Unpack<Treasure>(packed.Treasure), context.Peek<ITreasurer>())
        {
            // intentionally left empty
        }
    }
}
