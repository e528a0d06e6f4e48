/*
 * Reads and writes a file reference as version 1 JSON: a name and a nested Treasure object. When
 * reading, the ITreasurer passed to the new reference is taken from the packing context, not from
 * the JSON.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters
{
    public class FileReferenceTypeConverter : IJsonTypeConverter
    {
        private const string NAME_NAME = "n";
        private const string TREASURE_NAME = "t";
        private const int VERSION = 1;

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            string name = reader.ReadStringProperty(NAME_NAME);
            // The treasure is read as a known object through the context, mirroring
            // WriteKnownObjectAsync in ToJson.
            var treasure = await reader.ReadKnownObject<Treasure>(TREASURE_NAME, context);


            // The ITreasurer comes from context.Peek, so whatever code starts the read must
            // already have placed one in the context.
            return new FileReference(
                name,
                treasure,
                context.Peek<ITreasurer>());
        }

        /// <summary>
        /// Only the name and the treasure are written. The treasurer is not stored in the JSON.
        /// </summary>
        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var fileReference = (FileReference)canBeParsed;
            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(NAME_NAME, fileReference.Name);
            await writer.WriteKnownObjectAsync(TREASURE_NAME, fileReference.Treasure, context);
        }
    }
}
