/*
 * Contract for objects that DcJsonConverter can write as an older version through
 * ToPreviousVersion.
 */
namespace Elberix.Framework.Serialization.BackwardCompatibility
{
    public interface IDcSerializable
    {
        int Version { get; set; }
        string TypeFullName { get; set; }
        object ToPreviousVersion(int version);
    }
}
