/*
 * Packing container for suitcase definitions and their instances, each list wrapped as its own
 * packed object property.
 */
using System.Collections.Generic;

using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Client.Runtime.Suitcases.Packed
{
    /// <summary>
    /// Provides a simple packed container for suitcases.
    /// </summary>
    public class PackedSuitcaseCollection : PackingContainer
    {
        public PackedObject<List<SharedSuitcase>> Suitcases { get; set; }
        public PackedObject<List<SharedSuitcaseInstance>> Instances { get; set; }
    }
}
