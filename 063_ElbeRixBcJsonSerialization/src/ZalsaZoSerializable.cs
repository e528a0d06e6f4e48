/*
 * Members BcJsonConverter needs to check a stored version and migrate older data.
 */
using Newtonsoft.Json.Linq;

namespace ElbeRix.BcJsonSerialization
{
	public interface ZalsaZoSerializable
	{
		int Version { get; set; }

		string TypeFullName { get; set; }

		ZalsaZoSerializable GetFromPreviousVersion(JObject jObject);
	}
}
