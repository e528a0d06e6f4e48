/*
 * A versioned serializable object that builds itself from a BcJObject of a previous version.
 */
namespace ElbeRix.Framework.Json.BackwordCompatibility
{
	public interface ZalsaZoSerializable
	{
		int Version { get; set; }
		string TypeFullName { get; set; }
		ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject);
	}
}
