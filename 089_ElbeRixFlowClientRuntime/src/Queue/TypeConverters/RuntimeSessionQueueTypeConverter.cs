/*
 * Converts a runtime session queue to and from JSON: only version 1 is accepted, reading is handed
 * to RuntimeSessionQueue.Create, and writing stores a snapshot of the buckets under BUCKETS_NAME.
 */
using ElbeRix.Flow.Client.Runtime.Queue;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Storage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Queue.TypeConverters
{
    public class RuntimeSessionQueueTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;

        /// <summary>
        /// Create reads the buckets under the literal "b", so that name and this constant must
        /// change together.
        /// </summary>
        public const string BUCKETS_NAME = "b";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);

            return await RuntimeSessionQueue.Create(reader, context);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var instance = (RuntimeSessionQueue)canBeParsed;

            writer.WriteVersionTag(VERSION);
            await writer.WriteManyKnownAsync(BUCKETS_NAME, instance.GetBuckets(), context);
        }
    }
}
