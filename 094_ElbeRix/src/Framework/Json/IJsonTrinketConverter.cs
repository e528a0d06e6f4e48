/*
 * Converts selected types to and from JSON: CanConvert chooses the types, and WriteJson and
 * ReadJson handle each direction through wrapper classes.
 */
using ElbeRix.Framework.Json.JsonWrappers;
using System;

namespace ElbeRix.Framework.Json
{
	public interface IJsonTrinketConverter
	{
		bool CanConvert(Type objectType);
		void WriteJson(JsonWriterWrapper writer, object value);
		object ReadJson(JsonReaderWrapper reader, Type objectType, object existingValue);
	}
}
