/*
 * Stores a string trinket's text under "v" and rebuilds the trinket from that text when reading.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class StringTrinketTypeConverter : IJsonTypeConverter
    {
        private const string VALUE_PROPERTY_NAME = "v";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var value = reader.ReadStringProperty(VALUE_PROPERTY_NAME);
            // A zero-length value maps to the shared StringTrinket.Empty, and any other value goes
            // through StringTrinket.Create.
            return new ValueTask<ITypeConvertable>(value.Length == 0 ? StringTrinket.Empty : StringTrinket.Create(value));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var stringTrinket = (StringTrinket)canBeParsed;
            writer.WriteStringProperty(VALUE_PROPERTY_NAME, stringTrinket.Value);
            return default(ValueTask);
        }
    }
}
