/*
 * Packs a set of connector tasks as one packed dictionary, with no other fields.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedConnectorTaskCollection : PackingContainer
    {
        public PackedDictionary ConnectorTasks { get; set; }
    }
}
