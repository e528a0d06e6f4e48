/*
 * Serialized form of a suitcase collection: the shared suitcase descriptions and, separately, the
 * instances of those suitcases that have contents.
 */
using System.Collections.Generic;

using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;


namespace ElbeRix.Flow.Client.Runtime.Suitcases.Packed
{
    public class PackedSuitcaseCollection : PackingContainer
    {
        public PackedObject<List<SharedSuitcase>> Suitcases { get; set; }
        public PackedObject<List<SharedSuitcaseInstance>> Instances { get; set; }
    }
}
