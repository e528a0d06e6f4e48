/*
 * Stack of parallel levels. Each frame holds the execution identities started together and a new
 * random frame identity. The stack can be packed into two parallel lists or written as JSON, and
 * both restore paths reverse the stored order so that the top frame stays on top.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Framework.Serialization;
    using Framework.Serialization.Manual;
    using Packed;

    public class ParallelExecutionStack : ICanBePacked, ITypeConvertable
    {
        public class Frame : ITypeConvertable
        {
            public Frame(IEnumerable<Guid> executionIdentities, Guid identity)
            {
                // The identities are copied into an array, so the frame does not depend on the
                // sequence it was given.
                ExecutionIdentities = executionIdentities.ToArray();
                Identity = identity;
            }

            public Guid[] ExecutionIdentities { get; }

            public Guid Identity { get; }
        }

        private readonly Stack<Frame> stack = new Stack<Frame>();

        public ParallelExecutionStack()
        {
        }

        public IEnumerable<Guid> CurrentLevelExecution =>
            !this.stack.Any() ? Enumerable.Empty<Guid>() : this.stack.Peek().ExecutionIdentities;

        public Guid? CurrentLevelIdentity => !this.stack.Any() ? null : this.stack.Peek().Identity;

        public bool Any => this.stack.Any();

        public void PushLevel(IEnumerable<Guid> executions) => this.stack.Push(new Frame(executions, Guid.NewGuid()));

        /// <summary>
        /// Popping an empty stack throws InvalidOperationException, so check Any first.
        /// </summary>
        public void PopLevel() => this.stack.Pop();

        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedParallelExecutionStack
            {
                Stack = this.stack.Select(f => f.ExecutionIdentities.ToList()).ToList(),
                FrameIdentities = this.stack.Select(f => f.Identity).ToList()
            };
        }

        public ParallelExecutionStack(PackedParallelExecutionStack packed, PackingContext packingContext)
        {
            // Example: levels A and then B are pushed. They are packed as [B, A], reversed to [A,
            // B] and pushed in that order, which leaves B on top again. Zip stops at the shorter
            // list if the lengths differ.
            this.stack = new Stack<Frame>(packed.FrameIdentities.Thing.Zip(packed.Stack.Thing,
                (g, e) => new Frame(e, g)).Reverse());
        }

        public async ValueTask WriteToJson(IJsonWriter writer, PackingContext context)
        {
            // The version tag written here must match the one that Create asserts.
            writer.WriteVersionTag(1);
            await writer.WriteManyKnownAsync("s", this.stack, context);
        }

        public static async ValueTask<ParallelExecutionStack> Create(IJsonReader reader, PackingContext context)
        {
            reader.AssertVersionTag(1);
            return new ParallelExecutionStack(new Stack<Frame>(Enumerable.Reverse(await reader.ReadManyKnown<Frame>("s", context))));
        }

        private ParallelExecutionStack(Stack<Frame> stack)
        {
            this.stack = stack;
        }
    }
}
