/*
 * Records a log point while a workflow runs, then produces the normal single-connection output.
 * Each configured variable is resolved against the current trinkets and reported under the last
 * segment of its path, with its value converted by ToString. The report also carries the execution
 * identity, the workflow identity, the step name and whether the lane can run offline. The
 * instance has no state of its own, so packing wraps an empty PackedLogPointStepInstance around
 * the base container.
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

    public class LogPointInstance : SingleConnectionStepInstance, ICanBePacked, ITypeConvertable
    {
        public LogPointStep LogPointStep => (LogPointStep)this.Step;

        public LogPointInstance(LogPointStep step) 
            : base(step)
        {
        }

        protected override async Task<ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure>> Output(ITrinketSpace trinkets, IExecutionContext context, CreationType creationType, TimeMeasurement measurement)
        {
            var eventReceiver = context.EventReceiver;
            var executionIdentity = context.ExecutionIdentity;
            var workflowIdentifier = this.Step.Workflow.Identity;
            var name = this.LogPointStep.Name;
            // A variable with the path order, total that resolves to 42 becomes the pair (total,
            // 42). Last throws on an empty path, and two variables ending in the same segment
            // yield two pairs with the same name, because nothing here merges them.
            var variables = await this.LogPointStep.Variables.SelectAsync(async v =>
                                                                          {
                                                                              var variableName = v.Path.Last();
                                                                              var variable = await v.ResolveTrinket(trinkets);
                                                                              return new KeyValuePair<string, string>(variableName, variable.ToString());
                                                                          });

            // Registration is awaited before the base output, so an exception from the receiver
            // propagates and no output is produced.
            await eventReceiver.RegisterLogPoint(executionIdentity, workflowIdentifier, name, variables, Step.Lane.CanRunOffline);

            return await base.Output(trinkets, context, creationType, measurement);
        }

        #region Serialization
        public LogPointInstance(PackedLogPointStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
        }

        internal LogPointInstance(
            WorkflowStepInstanceContainer container,
            PackingContext packingContext,
            WorkflowStep workflowStep)
            : base(container, packingContext, workflowStep)
        {
        }

        /// <summary>
        /// Because this is an explicit implementation, the unqualified Pack call binds to the
        /// inherited Pack, whose container becomes the parent.
        /// </summary>
        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            return new Packed.PackedLogPointStepInstance().WithParent(Pack(packingContext));
        }
        #endregion
    }
}
