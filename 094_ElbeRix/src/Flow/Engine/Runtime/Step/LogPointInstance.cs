/*
 * Handles a log-point step: when it produces output, it reports the current values of its
 * configured variables to the execution context's event receiver, then returns whatever the
 * single-connection base produces. Packing and unpacking go through PackedLogPointStepInstance,
 * which carries only the base step data.
 */
using System.Linq;
using System.Collections.Generic;

using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;

using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
    public class LogPointInstance: SingleConnectionStepInstance, ICanBePacked
    {
        public LogPointStep LogPointStep => (LogPointStep)Step;

        public LogPointInstance(LogPointStep step)
            : base(step)
        {
        }

        protected override ResultOrFailure<IEnumerable<NamedTrinket>, WorkflowFailure> Output(
            ITrinketSpace trinkets,
            IExecutionContext context,
            TimeMeasurement measurement
        )
        {
            // Each variable is reported under the last segment of its path, with its resolved
            // value converted to text, together with the lane's offline flag. Select is lazy, so
            // the values are resolved only when the receiver enumerates the pairs.
            context.EventReceiver.RegisterLogPoint(
                context.ExecutionIdentity,
                Step.Workflow.Identity,
                LogPointStep.Name,
                LogPointStep.Variables
                    .Select(v => new KeyValuePair<string, string>(v.Path.Last(), v.ResolveTrinket(trinkets).ToString())),
                Step.Lane.CanRunOffline
            );
            return base.Output(trinkets, context, measurement);
        }

        #region ICanBePacked

        public LogPointInstance(PackedLogPointStepInstance packed, PackingContext packingContext)
            : base(packed.Parent, packingContext)
        {
        }

        PackingContainer ICanBePacked.Pack(PackingContext packingContext)
        {
            return new PackedLogPointStepInstance().WithParent(Pack(packingContext));
        }

        #endregion
    }
}
