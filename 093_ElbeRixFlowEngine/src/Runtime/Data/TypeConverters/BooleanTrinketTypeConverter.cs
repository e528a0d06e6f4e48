/*
 * Stores a boolean trinket as the string "1" or "0" under "value". Reading treats only "1" as
 * true; any other text, including "true", gives the shared False instance.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime.Data.TypeConverters
{
	public class BooleanTrinketTypeConverter : IJsonTypeConverter
	{
		private const string VALUE_PROPERTY_NAME = "value";
		public ValueTask<ITypeConvertable> FromJson(IJsonReader reader, PackingContext context)
		{
			var value = reader.ReadStringProperty(VALUE_PROPERTY_NAME);
			return new ValueTask<ITypeConvertable>(value == "1" ? BooleanTrinket.True : BooleanTrinket.False);
		}

		public ValueTask ToJson(ITypeConvertable canBeParsed, IJsonWriter writer, PackingContext context)
		{
			var trinket = (BooleanTrinket)canBeParsed;
			writer.WriteStringProperty(VALUE_PROPERTY_NAME, trinket.Value ? "1" : "0");
			return default(ValueTask);
		}
	}
}
