/*
 * Contract that BcJsonConverter needs in order to create a type and migrate JSON whose stored
 * version differs.
 */
using Newtonsoft.Json;

namespace Elberix.Framework.Serialization.BackwardCompatibility
{
    public interface ZalsaZoSerializable
    {
        int Version { get; set; }
        string TypeFullName { get; set; }
        ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject);
    }
}
