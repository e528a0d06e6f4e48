/*
 * Runs an assignment step. Each assignment's expression is resolved against the current trinkets,
 * and the result is emitted under the assignment's variable name, in the order the step lists the
 * assignments. The named trinkets are returned to the caller and are not written into the trinket
 * space here. Packing wraps the base instance's packed form, and the packed constructor restores
 * the instance from that parent.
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
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class AssignmentStepInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// Use this, if a instance is generated from model
        /// </summary>
        /// <param name="step"></param>
        public AssignmentStepInstance(AssignmentStep step) : base(step)
        {
        }

        public AssignmentStep AssignmentStep => (AssignmentStep)Step;

        protected override async Task<ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>> Output(ITrinketSpace trinkets, IExecutionContext context, CreationType creationType, TimeMeasurement measurement)
        {
            measurement.LogContextDebug("AssignmentStepInstance -> Next.");

            var results = new List<NamedTrinket>();

            // The first assignment that throws ends the loop, and the step returns a design
            // failure that discards the results gathered so far. For example, with assignments a
            // then b where b throws, nothing is output, not even a.
            foreach (var assignment in AssignmentStep.Assignments)
            {
                try
                {
                    results.Add(await Evaluate(assignment, trinkets));
                }
                catch (System.Exception ex)
                {
                    // Every exception type is caught, so any expression error surfaces as a
                    // workflow failure that names the expression text and the exception message.
                    return new WorkflowDesignFailure($"Assignment failed for expression \"{assignment.Expression.ToString()}\": " + ex.Message, AssignmentStep);
                }
            }
            return new ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>(results);
        }

        private async Task<NamedTrinket> Evaluate(Assignment assignment, ITrinketSpace trinkets)
        {
            var trinket = await assignment.Expression.ResolveToTrinket(trinkets);

            return new NamedTrinket(assignment.VariableName, trinket);
        }

        #region Packing

        /// <summary>
        /// Use this, if a instable is deserialized
        /// </summary>
        /// <param name="container"></param>
        /// <param name="packingContext"></param>
        /// <param name="workflowStep"></param>
        internal AssignmentStepInstance(WorkflowStepInstanceContainer container, PackingContext packingContext, WorkflowStep workflowStep) : base(container, packingContext, workflowStep)
        {
        }

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            // Inside an explicit interface implementation, Pack(packingContext) cannot bind to
            // this method by its simple name. The call therefore resolves to another Pack rather
            // than recursing, and its result becomes the parent.
            return new PackedAssignmentStepInstance().WithParent(Pack(packingContext));
        }

        public AssignmentStepInstance(PackedAssignmentStepInstance packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
        }

        #endregion Packing
    }
}
