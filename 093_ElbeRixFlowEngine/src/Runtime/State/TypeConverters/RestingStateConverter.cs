/*
 * Holds the JSON layout shared by every resting state: execution id under "id", the previous-state
 * reference under "p", trinkets under "ts" and the trail under "tl". The typed converters wrap it
 * in a versioned parent section, and FromJson returns the raw pieces in a RestingStateContainer so
 * that each converter builds its own state type. The previous state is not written inline. ToJson
 * stores it through IPersistentStorage and writes only its Guid, and FromJson loads it back by
 * that Guid, so both directions need an IPersistentStorage on the context. Trinkets come before
 * the trail in both directions.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Serialization.Manual;
using ElbeRix.Framework.Storage;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static ElbeRix.Flow.Engine.Runtime.State.Extensions.StateExtension;
using static ElbeRix.Framework.Util.EnumerableExtensions;
using Workflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace ElbeRix.Flow.Engine.Runtime.State.TypeConverters
{
    /// <summary>
    /// Holds the parsed fields; PreviousOrNull is null when the JSON has no previous reference, and
    /// Trinkets holds only this state's own trinkets.
    /// </summary>
    public class RestingStateContainer
    {
        public Guid ExecutionIdentifier { get; }

        public Storable<RestingState> PreviousOrNull { get; }

        public ITrinketSpace Trinkets { get; }

        public IEnumerable<WorkflowStepInstance> Trail { get; }

        public RestingStateContainer(Guid executionIdentifier, Storable<RestingState> previousOrNull, ITrinketSpace trinkets, IEnumerable<WorkflowStepInstance> trail)
        {
            ExecutionIdentifier = executionIdentifier;
            PreviousOrNull = previousOrNull;
            Trinkets = trinkets;
            Trail = trail;
        }
    }

    public class RestingStateConverter
    {   
        private const string EXECUTION_IDENTIFIER_PROPERTY_NAME = "id";
        private const string PREVIOUS_PROPERTY_NAME = "p";
        private const string TRAIL_PROPERTY_NAME = "tl";
        private const string TRINKETS_PROPERTY_NAME = "ts";

        internal async ValueTask<RestingStateContainer> FromJson(IJsonReader reader, PackingContext context, Workflow workflow)
        {
            var executionId = Guid.Parse(reader.ReadStringProperty(EXECUTION_IDENTIFIER_PROPERTY_NAME));
            Storable<RestingState> previous = null;
            var previousProperty = reader.ReadStringProperty(PREVIOUS_PROPERTY_NAME);

            // A null "p" marks a state with no predecessor, and then no storage lookup happens.
            if (previousProperty != null)
            {
                previous = await Storable<RestingState>.Get(Guid.Parse(previousProperty), context.Peek<IPersistentStorage>(), context, workflow);
            }

            var trinketsDictionary = await reader.ReadDictionary<Trinket>(TRINKETS_PROPERTY_NAME, context);
            var trinkets = new TrinketDictionary(trinketsDictionary);

            // While the trail is read, the trinket space is this state's own trinkets chained onto
            // the previous state when one was loaded, and the own trinkets alone otherwise.
            ITrinketSpace space = previous?.Thing == null ? trinkets : trinkets.Chain(previous.Thing);

            // The space stays on the context only while the trail is read and is popped right
            // after, which leaves the context stack as it was.
            context.Push(space);
            var trail = await reader.ReadMany<WorkflowStepInstance>(TRAIL_PROPERTY_NAME, context);
            context.Pop<ITrinketSpace>();

            // When the previous state is a user step, the memorized data of the grid items among
            // its interaction items is cleared after loading.
            if (previous?.Thing != null && previous.Thing.IsUser())
            {
                previous.Thing.AsUser().UserStepInstance.InteractionItems
                    .OfType<GridItem>()
                    .ForEach(g => g.ClearMemorized());
            }        

            return new RestingStateContainer(executionId, previous, trinkets, trail);
        }

        internal async ValueTask ToJson(RestingState state, IJsonWriter writer, PackingContext context)
        {
            writer.WriteStringProperty(EXECUTION_IDENTIFIER_PROPERTY_NAME, state.ExecutionIdentifier.ToString());

            string previous = null;

            // With a previous state, StoreIfNeeded persists it under this execution id and returns
            // its Guid, which is written as "p"; otherwise "p" is written as null, which FromJson
            // reads as no predecessor.
            if (state.PreviousState != null)
            {
                previous = (await state.PreviousOrNull.StoreIfNeeded(state.ExecutionIdentifier, context.Peek<IPersistentStorage>(), context)).ToString();
            }

            writer.WriteStringProperty(PREVIOUS_PROPERTY_NAME, previous);

            // The names are listed once, so the keys and the values, which state.Read fetches
            // lazily per name, stay in the same order.
            var trinketNames = state.Trinkets.Names.ToList();
            var trinketValues = trinketNames.ToAsyncEnumerable().SelectAwait(state.Read).Cast<ITypeConvertable>();

            await writer.WriteDictionaryAsync(TRINKETS_PROPERTY_NAME, trinketNames, trinketValues, context);
            await writer.WriteMany(TRAIL_PROPERTY_NAME, state.Trail.Cast<ITypeConvertable>(), context);
        }
    }
}
