/*
 * Contract DcJsonConverter uses to write an object as an older version.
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
