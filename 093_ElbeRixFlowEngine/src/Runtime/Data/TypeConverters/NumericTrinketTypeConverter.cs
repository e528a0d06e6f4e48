/*
 * Stores a numeric trinket as an invariant-culture string under "value", and uses the empty string
 * to stand for the NaN state.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Globalization;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
    public class NumericTrinketTypeConverter : IJsonTypeConverter
    {
        private const string VALUE_PROPERTY_NAME = "value";

        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            var serializedValue = reader.ReadStringProperty(VALUE_PROPERTY_NAME);
            // An empty string turns into a null decimal for NumericTrinket.Create, so NaN written
            // as "" is read back through Create(null).
            decimal? value = serializedValue != "" ?
                decimal.Parse(serializedValue, CultureInfo.InvariantCulture) : default(decimal?);
            return new ValueTask<ITypeConvertable>(NumericTrinket.Create(value));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var numericTrinket = (NumericTrinket)canBeParsed;
            // Non-NaN values keep their scale and use '.' as the separator, so 2.50m is written as
            // "2.50".
            writer.WriteStringProperty(VALUE_PROPERTY_NAME, numericTrinket.IsNaN ?
                "" : numericTrinket.DecimalValue.ToString(CultureInfo.InvariantCulture));
            return default(ValueTask);
        }
    }
}
