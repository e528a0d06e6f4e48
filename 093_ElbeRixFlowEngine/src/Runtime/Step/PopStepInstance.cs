/*
 * Closes a push/pop pair. When the instance is created, the step's return variables are read into
 * a record. On Next, the matching push is found in the trail, its saved trinkets are restored, the
 * record is added under OutputRecordName and control moves to the connection target. After that
 * transition, the record is reset to empty and the push's saved trinkets are cleared. Without
 * connections, Next returns a null transition and changes nothing.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class PopStepInstance : WorkflowStepInstance, ICanBePacked, ITypeConvertable
    {
        public static async Task<PopStepInstance> Create(PopStep step, ITrinketSpace trinkets)
        {
            var names = step.ReturnVariableNames;
            // Each return variable is read from the current trinket space, and the names and read
            // values are combined into one record.
            var trinketList = await step.ReturnVariableNames.SelectAsyncValue(trinkets.Read);
            var record = new RecordTrinket(names, trinketList);
            return new PopStepInstance(step, record);
        }

        private PopStepInstance(PopStep step, RecordTrinket record)
            : base(step)
        {
            ResultRecord = record;
        }

        public PopStep PopStep => (PopStep)Step;

        public RecordTrinket ResultRecord { get; set; }
        
        public string ResultName => PopStep.OutputRecordName;

        /// <summary>
        /// Walks the trail from newest to oldest, skipping the newest entry. Each pop raises the
        /// nesting level. A push at level zero is the match, and a push at any other level lowers
        /// it. Other step kinds are ignored. Example: for the trail [PushA, PushB, PopB, current],
        /// PopB raises the level to 1, PushB lowers it to 0, and PushA is returned.
        /// </summary>
        private PushStepInstance FindCorrespondingPushStep(IEnumerable<WorkflowStepInstance> trail)
        {
            int infixRecursionLevel = 0;

            foreach (var prevStepInstance in trail.Reverse().Skip(1))
            {
                if (prevStepInstance.IsPop())
                {
                    infixRecursionLevel += 1;
                    continue;
                }

                if (prevStepInstance.IsPush())
                {
                    if (infixRecursionLevel == 0)
                    {
                        return prevStepInstance.AsPush();
                    }
                    else
                    {
                        infixRecursionLevel -= 1;
                        continue;
                    }
                }
            }

            // Reached only when no push balances this pop.
            throw new ProgrammerSanityException("Couldn't find the sibling of a pop step.");
        }

        internal override Task<WorkflowTransitionOrFailure> Next(
            ITrinketSpace trinkets,
            Context.IExecutionContext context,
            IReadOnlyExecutionNeighborhood neighborhood,
            IEnumerable<WorkflowStepInstance> trail,
            CreationType creationType,
            Framework.Diagnostic.TimeMeasurement measurement)
        {
            var push = FindCorrespondingPushStep(trail);

            // If the push's saved trinkets were already cleared (null), the new scope starts from
            // an empty dictionary.
            var newTrinkets = push.SavedTrinkets.IfNull(() => new TrinketDictionary());

            if (PopStep.HasConnections)
            {
                // The saved dictionary itself receives the record, then becomes the target's
                // trinket space.
                newTrinkets.Add(ResultName, ResultRecord);

                // Clearing both after the hand-off means neither the record nor the saved
                // variables are held by these instances any longer.
                ResultRecord = RecordTrinket.Empty;
                push.ClearSavedTrinkets();

                return Task.FromResult<WorkflowTransitionOrFailure>(
                    new WorkflowTransition(PopStep.Connection.Target, newTrinkets));
            }

            return Task.FromResult<WorkflowTransitionOrFailure>(WorkflowTransition.NullTransition());
        }

        public PopStepInstance(Packed.PackedPopStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
            ResultRecord = packingContext.Unpack<RecordTrinket>(packed.ResultRecord);
            ResultRecord = RecordTrinket.Empty;
        }

        public PopStepInstance(WorkflowStepInstanceContainer container, RecordTrinket resultRecord, 
            PackingContext context, PopStep popStep)
            : base(container, context, popStep)
        {
            ResultRecord = resultRecord;
            ResultRecord = RecordTrinket.Empty;
        }

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
            => new Packed.PackedPopStepInstance { ResultRecord = packingContext.Pack(ResultRecord) }.WithParent(Pack(packingContext));
    }
}
