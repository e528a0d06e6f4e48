/*
 * The serializable form of ParallelExecutionStack: per-frame execution identities and frame
 * identities are kept as two lists in the same order.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Packed
{
    public class PackedParallelExecutionStack : PackingContainer
    {
        public PackedObject<List<List<Guid>>> Stack { get; set; }
        public PackedObject<List<Guid>> FrameIdentities { get; set; }
    }
}
