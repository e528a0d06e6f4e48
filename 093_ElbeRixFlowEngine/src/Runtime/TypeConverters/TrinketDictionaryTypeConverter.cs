/*
 * Stores a TrinketDictionary as one JSON dictionary property whose values are Trinkets, and builds
 * a new TrinketDictionary from what ReadDictionary<Trinket> returns.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.TypeConverters
{
    public class TrinketDictionaryTypeConverter : IJsonTypeConverter
    {
        private const string TRINKETS_PROPERTY_NAME = "trinkets";
        private const string KEY_PROPERTY_NAME = "key";

        public async ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var trinkets = await reader.ReadDictionary<Trinket>(TRINKETS_PROPERTY_NAME, context);

            return new TrinketDictionary(trinkets);
        }

        public async ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var t = (TrinketDictionary)canBeParsed;

            // Keys and values are passed as two separate sequences, so they pair up by position.
            // Cast throws InvalidCastException if a value is not an ITypeConvertable.
            await writer.WriteDictionaryAsync(TRINKETS_PROPERTY_NAME, t.Keys, t.Values.Cast<ITypeConvertable>(), context);
        }
    }
}
