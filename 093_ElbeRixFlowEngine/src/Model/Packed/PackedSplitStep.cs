/*
 * Packed split step: a continuation connection string plus spawn connections packed as a list of
 * Guids, not strings.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedSplitStep : PackingContainer<PackedWorkflowStep>
	{
        public PackedString ContinuationConnection { get; set; }
        public PackedObject<List<Guid>> SpawnConnections { get; set; }
    }
}
