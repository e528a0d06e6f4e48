/*
 * Tracks nested levels of parallel execution as a stack of frames. Each frame holds one level's
 * execution identities and a newly generated identity for that level. The current level is the top
 * frame, and the getters return empty or null when there is none. Pack and the packing constructor
 * convert to and from two parallel lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class ParallelExecutionStack : ICanBePacked
    {
        private readonly Stack<Frame> stack = new Stack<Frame>();

        public ParallelExecutionStack()
        {
        }

        public IEnumerable<Guid> CurrentLevelExecution
        {
            // With no levels this yields an empty sequence rather than null.
            get { return stack.Any() ? stack.Peek().ExecutionIdentities : Enumerable.Empty<Guid>(); }
        }

        public Guid? CurrentLevelIdentity
        {
            get { return stack.Any() ? (Guid?)stack.Peek().Identity : null; }
        }

        public bool Any
        {
            get { return stack.Any(); }
        }

        public void PushLevel(IEnumerable<Guid> executions)
        {
            // Each push gets a fresh random identity, so pushing the same executions twice gives
            // two distinct levels.
            var frame = new Frame(executions, Guid.NewGuid());
            stack.Push(frame);
        }

        public void PopLevel()
        {
            // Popping with no levels throws InvalidOperationException from Stack.
            stack.Pop();
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // Enumerating a Stack starts at the top, so both lists begin with the top frame and
            // stay index-aligned.
            return new PackedParallelExecutionStack()
            {
                Stack = stack.Select(s => s.ExecutionIdentities.ToList()).ToList(),
                FrameIdentities = stack.Select(f => f.Identity).ToList()
            };
        }

        public ParallelExecutionStack(PackedParallelExecutionStack packed, PackingContext packingContext)
        {
            // Zip pairs identities with execution lists by position and stops at the shorter list.
            // Reverse is needed because the Stack constructor pushes in enumeration order. For
            // example, A at the bottom and B on top pack as [B, A], reverse to [A, B], and push
            // back with B on top; without Reverse the order would flip.
            this.stack = new Stack<Frame>(packed.FrameIdentities.Thing.Zip(packed.Stack.Thing, (g, e) => new Frame(e, g)).Reverse());
        }

        public class Frame
        {
            public Frame(IEnumerable<Guid> executionIdentities, Guid identity)
            {
                // ToArray copies the sequence, so later changes to the caller's collection do not
                // alter the frame.
                this.ExecutionIdentities = executionIdentities.ToArray();
                this.Identity = identity;
            }

            public Guid[] ExecutionIdentities { get; private set; }
            public Guid Identity { get; private set; }
        }
    }
}
