/*
 * Opens a push/pop pair. At creation, the whole current trinket space is copied into a dictionary,
 * with a primary table ensured through the factory, and kept as SavedTrinkets. Next starts the
 * target with only the variables produced by the step's start variable mappings. The matching pop
 * later restores SavedTrinkets and calls ClearSavedTrinkets. SavedTrinkets is included in the
 * packed form and restored by the unpacking constructor.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class PushStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        public static async Task<PushStepInstance> Create(PushStep step, ITrinketSpace trinkets, ITableTrinketFactory tableFactory)
        {
            // The current space is copied into a dictionary that the pop can later hand back as
            // the target's variables.
            var dictionary = await TrinketDictionary.Create(trinkets);
            await dictionary.EnsurePrimary(tableFactory);
            return new PushStepInstance(step, dictionary);
        }

        private PushStepInstance(PushStep step, TrinketDictionary trinketDictionary)
            : base(step)
        {
            SavedTrinkets = trinketDictionary;
        }

        public PushStep PushStep => (PushStep)Step;

        internal override async Task<WorkflowTransitionOrFailure> Next(
            ITrinketSpace trinkets,
            Context.IExecutionContext context,
            IReadOnlyExecutionNeighborhood neighborhood,
            IEnumerable<WorkflowStepInstance> trail,
            CreationType creationType,
            TimeMeasurement measurement)
        {
            // The new space is built from the start variable mappings, and
            // EmptyTrinketSpace.Instance is passed to ReturnAsync as the fallback. The saved
            // variables are therefore not carried into the pushed scope.
            var newTrinkets = await PushStep.StartVariableMappings.ReturnAsync<VariableMappingCollection, ITrinketSpace>(
                async m => await m.ToTrinketDictionaryAsync(trinkets),
                EmptyTrinketSpace.Instance);

            return new WorkflowTransition(
                PushStep.Connection.Target,
                await newTrinkets.ToReadOnlyDictionary());
        }

        public TrinketDictionary SavedTrinkets { get; private set; }
        
        /// <summary>
        /// Replaces the saved dictionary outright. No merge with the earlier contents is done.
        /// </summary>
        internal void SetSavedTrinkets(TrinketDictionary trinkets)
        {
            SavedTrinkets = trinkets;
        }

        public PushStepInstance(Packed.PackedPushStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            SavedTrinkets = packed.SavedTrinkets.Unpack<TrinketDictionary>(packingContext);
        }

        internal PushStepInstance(WorkflowStepInstanceContainer container, TrinketDictionary savedTrinkets, 
            PackingContext context, PushStep pushStep)
            : base(container, context, pushStep)
        {
            SavedTrinkets = savedTrinkets;
        }

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
            => new Packed.PackedPushStepInstance { SavedTrinkets = SavedTrinkets.Pack(packingContext) }.WithParent(Pack(packingContext));

        /// <summary>
        /// After this, SavedTrinkets is null, which PopStepInstance.Next handles by starting from
        /// an empty dictionary.
        /// </summary>
        internal void ClearSavedTrinkets()
        {
            SavedTrinkets = null;
        }
    }
}
