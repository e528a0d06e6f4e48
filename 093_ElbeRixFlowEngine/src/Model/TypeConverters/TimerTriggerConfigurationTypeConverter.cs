/*
 * Stores a timer trigger's interval in milliseconds behind a version tag, as a string rather than
 * a JSON number.
 */
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using System.Globalization;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.TypeConverters
{
    // Json data:
    // 		{
    // 			i: milliseconds between interval, as invariant number string
    // 		}
    public class TimerTriggerConfigurationTypeConverter : IJsonTypeConverter
    {
        private const int VERSION = 1;
        private const string INTERVAL_NAME = "i";


        public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(VERSION);
            // Parsing and formatting both use the invariant culture, so 2500.5 is written as
            // "2500.5" and read back the same even where the current culture uses a decimal comma.
            // A non-numeric string throws FormatException.
            var intervalMs = double.Parse(reader.ReadStringProperty(INTERVAL_NAME), CultureInfo.InvariantCulture);
            return new ValueTask<ITypeConvertable>(new TimerTriggerConfiguration(intervalMs));
        }

        public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
        {
            var nonNull = (TimerTriggerConfiguration)canBeParsed;

            writer.WriteVersionTag(VERSION);
            writer.WriteStringProperty(INTERVAL_NAME, nonNull.IntervalMilliseconds.ToString(CultureInfo.InvariantCulture));

            return default;
        }
    }
}
