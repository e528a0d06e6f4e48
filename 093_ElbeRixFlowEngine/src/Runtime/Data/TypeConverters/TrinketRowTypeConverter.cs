/*
 * Stores a row as the list of its cell trinkets under "c" and builds a new TrinketRow from the
 * cells that are read back.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class TrinketRowTypeConverter : IJsonTypeConverter
    {
        private const string CELLS_PROPERTY_NAME = "c";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var trinkets = await reader.ReadMany<Trinket>(CELLS_PROPERTY_NAME, context);
            return new TrinketRow(trinkets);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var trinketRow = (TrinketRow)canBeParsed;
            // Cast converts each column lazily and throws InvalidCastException for any column that
            // isn't ITypeConvertable.
            await writer.WriteMany(CELLS_PROPERTY_NAME, trinketRow.Columns.Cast<ITypeConvertable>(), context);
        }
    }
}
