/*
 * Stores a table segment as its list of rows under "rows", and each row is written and read
 * through the serializer's many-value calls.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class TableSegmentTypeConverter : IJsonTypeConverter
    {
        private const string ROWS_NAME = "rows";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var rows = await reader.ReadMany<TrinketRow>(ROWS_NAME, context);
            return new TableSegment(rows);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var tableSegment = (TableSegment)canBeParsed;
            await writer.WriteMany(ROWS_NAME, tableSegment.Rows, context);
        }
    }
}
