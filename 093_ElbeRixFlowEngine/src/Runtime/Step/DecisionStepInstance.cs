/*
 * Picks the next step of a decision by testing the step's connections in their stored order and
 * following the first one whose rule set evaluates to true against the current trinkets. If none
 * matches, it follows the fallback connection when one exists, and otherwise returns a design
 * failure that names the step. A decision instance holds no state of its own, so packing and
 * unpacking go straight through the base class.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Framework;
    using Framework.Diagnostic;
    using Framework.Serialization;
    using Framework.Util;
    using Model;
    using ElbeRix.Flow.Engine.Context;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Runtime.Step.Packed;
    using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;

    public class DecisionStepInstance : WorkflowStepInstance, ICanBePacked, ITypeConvertable
    {
        public DecisionStepInstance(DecisionStep step)
            : base(step)
        {
        }

        public DecisionStep DecisionStep => (DecisionStep)this.Step;

        #region WorkflowStepInstance implementation

        internal override async Task<WorkflowTransitionOrFailure> Next(ITrinketSpace trinkets, IExecutionContext context, IReadOnlyExecutionNeighborhood nursery, IEnumerable<WorkflowStepInstance> trail, CreationType creationType, TimeMeasurement measurement)
        {
            // FirstOrDefaultAwaitAsync awaits each rule set in turn and stops at the first true
            // result, so later rule sets are never evaluated: if A is false and B and C are both
            // true, B is chosen and C never runs. No match yields null.
            var connection =
                await
                    this.DecisionStep.Connections.ToAsyncEnumerable().FirstOrDefaultAwaitAsync(
                        async c => await c.RuleSet.Evaluate(trinkets));

            // If we've found a connection to proceed to, then do that.
            if (connection != null)
            {
                return new WorkflowTransition(connection.Target);
            }

            // Ok, we didn't find it, but perhaps we've got a fallback.
            // If we've got one, then go there immediately.
            if (this.DecisionStep.FallbackConnectionOrNull != null)
            {
                return new WorkflowTransition(this.DecisionStep.FallbackConnectionOrNull.Target);
            }

            // Otherwise, the workflow design is at fault.
            return new WorkflowDesignFailure("Decision step couldn't select an output.", this.Step);
        }

        #endregion

        #region Serialization
        internal DecisionStepInstance(
            WorkflowStepInstanceContainer container,
            PackingContext context,
            WorkflowStep workflowStep)
            : base(container, context, workflowStep)
        {
        }

        public PackingContainer Pack(PackingContext packingContext)
        {
            return base.Pack(packingContext);
        }

        /// <summary>
        /// This takes the base packed type directly because Pack adds no decision-specific
        /// container.
        /// </summary>
        public DecisionStepInstance(PackedWorkflowStepInstance packed, PackingContext context)
            : base(packed, context)
        {
        }
        #endregion
    }
}
