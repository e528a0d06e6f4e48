/*
 * Base for every parked execution. It holds a trail of step instances, its own trinkets, an
 * execution id and an optional link to the previous resting state, which together form a backward
 * chain. Trinket lookups and names fall back through that chain, and GetFullTrail joins the trails
 * of all ancestors, oldest first. ReplaceLast lets subclasses swap the final step and layer on new
 * data. Packing writes the trail, the own trinkets and a reference to the stored previous state.
 * Unpacking loads that previous state from persistent storage first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.State.Packed;
using ElbeRix.Flow.Engine.Runtime.State.TypeConverters;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Runtime.State
{
    /// <summary>
    /// A resting state is a state of an execution that is waiting at a certain workflow step,
    /// requiring a state transition in order to proceed.
    /// </summary>
    public abstract class RestingState : ITrinketSpace, IStorableEntry
    {
        /// <summary>
        /// Null for the first state of a chain. The ancestor itself is reached through the Thing
        /// property.
        /// </summary>
        private readonly Storable<RestingState> previousOrNull;
        /// <summary>
        /// Copied into an array at construction, so its length never changes. Only ReplaceLast
        /// overwrites the final slot.
        /// </summary>
        private readonly WorkflowStepInstance[] trail;

        protected RestingState(
            Guid executionIdentifier,
            ITrinketSpace newTrinkets,
            IEnumerable<WorkflowStepInstance> trail)
            : this(executionIdentifier, newTrinkets, trail, null)
        {
        }

        protected RestingState(
            Guid executionIdentifier,
            ITrinketSpace newTrinkets,
            IEnumerable<WorkflowStepInstance> trail,
            Storable<RestingState> previous)
        {
            // The trail is checked before the trinkets, so a call with both null reports the
            // trail.
            if (trail == null) throw new ArgumentNullException(nameof(trail));

            Trinkets = newTrinkets ?? throw new ArgumentNullException(nameof(newTrinkets));
            this.trail = trail.ToArray();
            ExecutionIdentifier = executionIdentifier;

            if (previous != null)
                previousOrNull = previous;
        }

        protected void ReplaceLast(WorkflowStepInstance stepInstance, ITrinketSpace newData)
        {
            // Layers newData onto the existing trinkets through Chain instead of discarding them.
            Trinkets = newData.Chain(Trinkets);
            // Throws on an empty trail, because index -1 is out of range.
            trail[trail.Length - 1] = stepInstance;

            // Both caches depend on the trinkets and the trail that just changed. Without clearing
            // them, Names and GetFullTrail would return stale results.
            namesCache = null;
            cachedFullTrail = null;
        }

        /// <summary>
        /// The identity of this state in the data storage.
        /// </summary>
        public Guid StorageIdentifier { set; get; }

        /// <summary>
        /// The identity of the execution.
        /// </summary>
        public Guid ExecutionIdentifier { get; }

        /// <summary>
        /// All trinkets in the workflow execution.
        /// </summary>
        public ITrinketSpace Trinkets { get; private set; }

        /// <summary>
        /// A list of all previous resting states.
        /// </summary>
        public IEnumerable<RestingState> History
        {
            // Yields this state first and then each ancestor, newest to oldest. Because it is
            // lazy, ancestors are only walked as far as the caller enumerates.
            get
            {
                RestingState state = this;
                while (state != null)
                {
                    yield return state;
                    state = state.PreviousState;
                }
            }
        }

        /// <summary>
        /// A list of all steps that were either handling or were evaluated
        /// in order to end up at this resting state.
        /// </summary>
        public IReadOnlyList<WorkflowStepInstance> Trail => trail;

        public WorkflowStepInstance LastStepInstance => Trail.Last();

        public IReadOnlyList<WorkflowStepInstance> GetFullTrail()
        {
            // Computed once and then reused until ReplaceLast clears it. For example, a previous
            // trail [A, B] and an own trail [C] give [A, B, C].
            return cachedFullTrail ?? (cachedFullTrail = ResolveFullTrail().ToArray());
        }

        private IEnumerable<WorkflowStepInstance> ResolveFullTrail()
        {
            // Recursion through PreviousState.GetFullTrail puts ancestors' steps first, and each
            // ancestor caches its own result.
            if (PreviousState != null)
                foreach (var step in PreviousState.GetFullTrail())
                    yield return step;

            foreach (var step in Trail)
                yield return step;
        }

        public IEnumerable<Storable<RestingState>> GetTrailOfRestingStates()
        {
            // Yields this state, then recurses into the previous state. It stops when there is no
            // previous state or its Thing is null.
            yield return this;
            if (PreviousOrNull?.Thing == null) yield break;

            var earlierStates = previousOrNull.Thing.GetTrailOfRestingStates();
            foreach (var state in earlierStates)
                yield return state;
        }

        /// <summary>
        /// The resting state that we were in before this state.
        /// </summary>
        public RestingState PreviousState => previousOrNull?.Thing;

        public bool HasIrreversibleTrail => Trail.Any(s => s.IsReversible == false);
        public bool HasIrreversibleFullTrail => GetFullTrail().Any(s => s.IsReversible == false);

        /// <summary>
        /// Is the entire trail up until this point not having a single user line that is not reversible?
        /// </summary>
        public bool HasIrreversibleFullTrailIgnoreUserSteps
            => GetFullTrail().Where(s => s.IsUser() == false).Any(s => s.IsReversible == false);

        public Storable<RestingState> PreviousOrNull => previousOrNull;

        /// <summary>
        /// Counts the states before this one. With the chain this, P, Q and no state before Q: Q
        /// gives 0, P gives 0 + 1 = 1, and this gives 1 + 1 = 2. When there is no previous state,
        /// the null-conditional makes the sum null and ?? turns it into 0.
        /// </summary>
        public int NumberOfAncestors => PreviousState?.NumberOfAncestors + 1 ?? 0;

        #region serialization
        protected PackingContainer PackRestingState(PackingContext packingContext)
        {
            var creation = new PackedRestingState();

            // Every trail step must implement ICanBePacked, or the Cast throws while enumerating.
            creation.Trail = Packer.PackMany(Trail.Cast<ICanBePacked>(), packingContext);

            creation.ExecutionIdentifier = ExecutionIdentifier;

            var trinketNames = Trinkets.Names.ToArray();
            // Only this state's own trinket names are packed, so ancestors' trinkets are left to
            // the stored previous state. The asynchronous reads are awaited synchronously before
            // the dictionary is built.
            creation.Trinkets = Packer.PackDictionary(trinketNames, BlockableTask.Run(async () => await trinketNames.SelectAsyncValue(Read)).GetAwaiter().GetResult().Cast<ICanBePacked>(), packingContext);
            // The previous state is stored if needed, and only the returned reference is written
            // to Previous.
            if (previousOrNull != null)
                creation.Previous = BlockableTask.Run(async () =>  await previousOrNull.StoreIfNeeded(ExecutionIdentifier, packingContext.Peek<IPersistentStorage>(), packingContext))
                    .GetAwaiter().GetResult();

            return creation;
        }
        #endregion

        #region deserialization
        protected RestingState(PackedRestingState packed, PackingContext context, Workflow workflow)
        {
            // Loads the previous state first, blocking on the asynchronous storage read. Previous
            // holds a Guid string that Deserialize parses.
            var previousState = packed.Previous != null
                ? BlockableTask.Run(Deserialize).GetAwaiter().GetResult()
            : null;

            ExecutionIdentifier = packed.ExecutionIdentifier;
            previousOrNull = previousState;
            Trinkets = new TrinketDictionary(Unpacker.UnpackDictionary<Trinket>(packed.Trinkets, context));

            // Keeps this state on the context stack as the trinket space while the trail is
            // unpacked. The matching Pop keeps the stack balanced for the caller.
            context.Push<ITrinketSpace>(this);
            {
                trail = Unpacker.UnpackMany<WorkflowStepInstance, Workflow>(packed.Trail, context, workflow).ToArray();
            }
            context.Pop<ITrinketSpace>();

            // Local function that captures packed, context and workflow, and reads the
            // IPersistentStorage from the context.
            async Task<Storable<RestingState>> Deserialize()
            {
                return await Storable<RestingState>.Get<Workflow>(Guid.Parse(packed.Previous),
                    context.Peek<IPersistentStorage>(), context, workflow);
            }
        }
        #endregion

        #region ITrinketSpace

        private HashSet<string> namesCache;
        private IReadOnlyList<WorkflowStepInstance> cachedFullTrail;

        public bool Contains(string name)
        {
            return Names.Contains(name);
        }

        public IEnumerable<string> Names
        {
            get
            {
                // Caches the union of this state's names and all ancestors' names as a HashSet.
                // Duplicates collapse, and Contains becomes a hash lookup.
                if (namesCache != null) return namesCache;
                var names = Trinkets.Names;
                if (PreviousState != null)
                    names = names.Concat(PreviousState.Names);

                return namesCache = names.ToHashSet();
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when neither this state nor any ancestor has the name.
        /// </summary>
        public ValueTask<Trinket> Read(string name)
        {
            if (TryRead(name, out ValueTask<Trinket> task))
            {
                return task;
            }

            throw new KeyNotFoundException();
        }

        public bool TryRead(string name, out ValueTask<Trinket> task)
        {
            // Own trinkets are checked first, so a name found here shadows the same name in
            // ancestors. Otherwise the search recurses into the previous state.
            if (Trinkets.TryRead(name, out task))
            {
                return true;
            }

            if (PreviousState?.TryRead(name, out task) == true)
            {
                return true;
            }

            task = default(ValueTask<Trinket>);
            return false;
        }
        #endregion
    }
}
