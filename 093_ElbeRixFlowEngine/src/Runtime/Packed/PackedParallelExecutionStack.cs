/*
 * Packing container for a parallel execution stack: a list of Guid lists, plus a Guid list of
 * frame identities.
 */
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedParallelExecutionStack : PackingContainer
    {
        public PackedObject<List<List<Guid>>> Stack { get; set; }

        public PackedObject<List<Guid>> FrameIdentities { get; set; }
    }
}
