/*
 * Runs an assertion step in a workflow. When the step's condition evaluates to true against the
 * current trinkets, the step fails with a WorkflowAssertionFailure whose message is resolved in
 * the context's language code. Otherwise it succeeds and outputs no trinkets. The packing members
 * let an instance be stored and rebuilt, each time handing the shared step data to the base class
 * as a parent container.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class AssertionStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Use this, if a instance is generated from model
        /// </summary>
        /// <param name="step"></param>
        public AssertionStepInstance(AssertionStep step) : base(step)
        {
        }

        /// <summary>
        /// Casts the step held by the base class. This throws InvalidCastException if the base
        /// holds a step of another type.
        /// </summary>
        public AssertionStep Step => (AssertionStep)base.Step;

        protected override async Task<ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>> Output(ITrinketSpace trinkets, IExecutionContext context, CreationType creationType, TimeMeasurement measurement)
        {
            // A true condition is the failure path, so the message is resolved only when the
            // assertion fails.
            if (await Step.Condition.Evaluate(trinkets))
            {
                // return failure
                return new WorkflowAssertionFailure(await Step.Message.ResolveToString(trinkets, context.LanguageCode));
            }

            // return success
            return new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(Enumerable.Empty<NamedTrinket>());
        }

        #region Packing

        /// <summary>
        /// Use this, if a instance is deserialized
        /// </summary>
        /// <param name="container"></param>
        /// <param name="packingContext"></param>
        /// <param name="workflowStep"></param>
        internal AssertionStepInstance(WorkflowStepInstanceContainer container, PackingContext packingContext, WorkflowStep workflowStep) : base(container, packingContext, workflowStep)
        {
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            // The assertion adds no data of its own, so its packed form only wraps the base
            // packing as its parent. The constructor that takes PackedAssertionStepInstance reads
            // that parent back.
            return new PackedAssertionStepInstance().WithParent(base.Pack(packingContext));
        }

        public AssertionStepInstance(PackedAssertionStepInstance packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
        }

        #endregion Packing
    }
}
