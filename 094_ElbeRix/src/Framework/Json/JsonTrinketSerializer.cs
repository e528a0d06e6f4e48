/*
 * An ISerializer built on one Newtonsoft serializer with the trinket converter registered. Types
 * accepted by that converter's CanConvert go through it. Other types use Newtonsoft's default
 * handling, which writes no "$type" names.
 */
using System.IO;
using Newtonsoft.Json;
using ElbeRix.Framework.Json.JsonWrappers;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.Json
{
    public class JsonTrinketSerializer : ISerializer
    {
        private readonly JsonSerializer serializer;

        public JsonTrinketSerializer(IJsonTrinketConverter jsonTrinketConverter) {
            serializer = new JsonSerializer();
            serializer.Converters.Add(new JsonTrinketConverter(jsonTrinketConverter));
        }

	    public void Serialize(object obj, TextWriter writer)
	    {
			serializer.Serialize(writer, obj);
	    }

	    public T Deserialize<T>(TextReader reader)
	    {
		    return serializer.Deserialize<T>(new JsonTextReader(reader));
	    }
    }
}
