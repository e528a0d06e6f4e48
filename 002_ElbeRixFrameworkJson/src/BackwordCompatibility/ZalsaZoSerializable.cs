/*
 * Contract for types BcJsonConverter reads, which can rebuild themselves from an older payload.
 */
namespace ElbeRix.Framework.Json.BackwordCompatibility {
    public interface ZalsaZoSerializable {
        int Version { get; set; }
        string TypeFullName { get; set; }
        ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject);
    }
}
