/*
 * Serializes an in-memory table provider as a version tag, its field names as a string array under
 * "f", and its rows under "r". Reading checks the version first, then reads the field names and
 * the rows in the same order they were written, and builds a new provider from them.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class MemoryTableTrinketDataProviderTypeConverter : IJsonTypeConverter
    {
        private const int CURRENT_VERSION = 1;
        private const string ROWS_PROPERTY_NAME = "r";
        private const string FIELD_NAMES_PROPERTY_NAME = "f";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            // Checks the stored tag against version 1 before any property is read.
            reader.AssertVersionTag(CURRENT_VERSION);
            var fieldNames = reader.ReadStringArrayProperty(FIELD_NAMES_PROPERTY_NAME);
            var rows = await reader.ReadManyKnown<TrinketRow>(ROWS_PROPERTY_NAME, context);
            return new MemoryTableTrinketDataProvider(fieldNames, rows);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            // The cast throws InvalidCastException if a different type is passed in.
            var memoryTable = (MemoryTableTrinketDataProvider)canBeParsed;
            writer.WriteVersionTag(CURRENT_VERSION);
            writer.WriteStringArrayProperty(FIELD_NAMES_PROPERTY_NAME, memoryTable.FieldNames.ToArray());
            await writer.WriteManyKnownAsync(ROWS_PROPERTY_NAME, memoryTable.TrinketRows, context);
        }
    }
}
