/*
 * Stores a record trinket as a dictionary of named trinkets under "trinkets", and reads that
 * dictionary back straight into a new RecordTrinket.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class RecordTrinketTypeConverter : IJsonTypeConverter
    {
        private const string TRINKETS_PROPERTY_NAME = "trinkets";
        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var trinketsObject = await reader.ReadDictionary<Trinket>(TRINKETS_PROPERTY_NAME, context);
            return new RecordTrinket(trinketsObject);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var recordTrinket = (RecordTrinket)canBeParsed;
            // Keys and Values are passed separately, so they have to enumerate in matching order
            // for each name to be paired with its own trinket.
            await writer.WriteDictionaryAsync(TRINKETS_PROPERTY_NAME, recordTrinket.Keys, recordTrinket.Values.Cast<ITypeConvertable>(), context);
        }
    }
}
