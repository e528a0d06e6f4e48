/*
 * Packed pop step, holding an output record name and a packed list of return variable names.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedPopStep : PackingContainer<PackedSingleConnectionStep>
	{
        public PackedString OutputRecordName { get; set; }
        public PackedObject<List<string>> ReturnVariableNames { get; set; }
    }
}
