/*
 * A versioned serializable object that can produce its own form for an earlier version number.
 */
namespace ElbeRix.Framework.Json.BackwordCompatibility
{
	public interface IDcSerializable
	{
		int Version { get; set; }
		string TypeFullName { get; set; }
		object ToPreviousVersion(int version);
	}
}
