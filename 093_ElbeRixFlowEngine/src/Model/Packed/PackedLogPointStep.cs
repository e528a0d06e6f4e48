/*
 * Packed log point step, holding a name and a packed list of variable names.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedLogPointStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedString Name { get; set; }

        public PackedObject<List<string>> Variables { get; set; }
    }
}
