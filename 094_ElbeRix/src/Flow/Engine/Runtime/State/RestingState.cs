/*
 * Base for the points where an execution stops between steps. Each state holds its own trail of
 * step instances and its own trinkets, plus an optional link to the previous state, forming a
 * chain. Trinket lookups and FullTrail walk that chain, and newer states shadow older ones.
 * Packing writes only this state's own data and stores the previous state separately under an
 * identifier. Unpacking fetches that state back through the same storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.State
{

    public abstract class RestingState : ITrinketSpace
    {
        private readonly Storable<RestingState> previousOrNull;
        private readonly WorkflowStepInstance[] trail;
        private readonly Guid executionIdentifier;

        protected RestingState(Guid executionIdentifier, ITrinketSpace newTrinkets, IEnumerable<WorkflowStepInstance> trail) :
			this(executionIdentifier, newTrinkets, trail, previous: null) {}

        protected RestingState(Guid executionIdentifier, ITrinketSpace newTrinkets, IEnumerable<WorkflowStepInstance> trail, Storable<RestingState> previous)
        {
            if (newTrinkets == null) throw new ArgumentNullException("newTrinkets");
            if (trail == null) throw new ArgumentNullException("trail");
            this.Trinkets = newTrinkets;
            // Copied into a new array so that later changes to the caller's sequence do not reach
            // this state.
            this.trail = trail.ToArray();
            this.executionIdentifier = executionIdentifier;
            if (previous != null)
            {
                previousOrNull = previous;
            }
        }

        protected Guid ExecutionIdentifier { get { return executionIdentifier; } }
        public ITrinketSpace Trinkets { get; private set; }

        public IEnumerable<RestingState> History
        {
            get {
                // Yields this state first, then each earlier state back to the oldest.
                for (var s = this; s != null; s = s.PreviousState) yield return s;
            }
        }

        public IList<WorkflowStepInstance> Trail { get { return trail; } }
        public WorkflowStepInstance LastStepInstance { get { return Trail.Last(); } }

        public IEnumerable<WorkflowStepInstance> FullTrail
        {
            get
            {
                // Recurses to the oldest state first, so entries come out oldest to newest. With a
                // previous trail [A, B] and an own trail [C], the result is A, B, C.
                if (null != PreviousState)
                    foreach (var s in PreviousState.FullTrail)
                        yield return s;
                foreach (var s in Trail)
                    yield return s;
            }
        }

        public RestingState PreviousState { get { return previousOrNull == null ? null : previousOrNull.Thing; } }
        public bool HasIrreversibleTrail { get { return Trail.Any(s => !s.IsReversible); } }
        public bool HasIrreversibleFullTrail { get { return FullTrail.Any(s => !s.IsReversible); } }
        internal int NumberOfAncestors { get { return Monads.Return(PreviousState, s => s.NumberOfAncestors + 1, 0); } }

        protected PackingContainer PackRestingState(PackingContext packingContext)
        {
            var packed = new PackedRestingState
                         {
                             Trail = Packer.PackMany(Trail.Cast<ICanBePacked>(), packingContext),
                             ExecutionIdentifier = ExecutionIdentifier,
                         };
            var names = Trinkets.Names.ToArray();
            // Only this state's own names are packed. Read finds each of them in the own trinket
            // space first, so no value from an earlier state is copied here.
            packed.Trinkets = Packer.PackDictionary(names, names.Select(n => Read(n)).Cast<ICanBePacked>(), packingContext);
            if (previousOrNull != null)
                packed.Previous = previousOrNull.StoreIfNeeded(ExecutionIdentifier, packingContext.Peek<IPersistentStorage>(), packingContext);

			return packed;
        }

        protected RestingState(PackedRestingState packed, PackingContext context, Workflow workflow)
        {
            var previous = packed.Previous != null ? Storable<RestingState>.Get(ParseAssistant.ParseGuid(packed.Previous), context.Peek<IPersistentStorage>(), context, workflow) : null;
            executionIdentifier = packed.ExecutionIdentifier;
            previousOrNull = previous;
			Trinkets = new TrinketDictionary(Unpacker.UnpackDictionary<Trinket>(packed.Trinkets, context));
            // Pushed as the trinket space while the trail is unpacked, after Trinkets and the
            // previous link are already set, so the unpacking of step instances can find it in the
            // context. It is popped once the trail is built.
            context.Push<ITrinketSpace>(this);
            trail = Unpacker.UnpackMany<WorkflowStepInstance, Workflow>(packed.Trail, context, workflow).ToArray();
            context.Pop<ITrinketSpace>();
        }


        public bool Contains(string name)
        {
            return Trinkets.Contains(name) || (PreviousState != null && PreviousState.Contains(name));
        }

        public IEnumerable<string> Names
        {
            get
            {
                var itemNames = Trinkets.Names;
                if (previousOrNull != null)
                    itemNames = itemNames.Concat(PreviousState.Names).Distinct();
                return itemNames;
            }
        }

        public Trinket Read(string name)
        {
            // The own trinket space wins over earlier states, so a name written again later
            // shadows its older value. A name found nowhere in the chain throws
            // KeyNotFoundException.
            if (Trinkets.Contains(name))
                return Trinkets.Read(name);
            if (PreviousState != null)
                return PreviousState.Read(name);
            throw new KeyNotFoundException();
        }
    }

}
