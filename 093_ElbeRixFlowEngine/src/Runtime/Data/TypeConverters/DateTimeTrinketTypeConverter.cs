/*
 * Stores a date-time trinket as text under "value", using the invariant culture for both writing
 * and reading so the text does not depend on the machine's locale. The invariant general format
 * keeps whole seconds only. Text that DateTime.Parse rejects throws FormatException on reading.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
	public class DateTimeTrinketTypeConverter : IJsonTypeConverter
	{
		private const string VALUE_PROPERTY_NAME = "value";
		public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			var value = reader.ReadStringProperty(VALUE_PROPERTY_NAME);
			var trinket = new DateTimeTrinket(DateTime.Parse(value, CultureInfo.InvariantCulture));
			return new ValueTask<ITypeConvertable>(trinket);
		}

		public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var trinket = (DateTimeTrinket)canBeParsed;
			writer.WriteStringProperty(VALUE_PROPERTY_NAME, trinket.Value.ToString(CultureInfo.InvariantCulture));
			return default(ValueTask);
		}
	}
}
