/*
 * Base for executions, holding only their identity, plus a helper that builds the trinket space a
 * step sees.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Machine;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Context;

namespace ElbeRix.Flow.Engine.Runtime
{
	public abstract class Execution
	{
		public Execution(Guid identity)
		{
			Identity = identity;
		}

		public Guid Identity { get; private set; }

        /// <summary>
        /// Chains the outer space with the context's common trinkets. The lane's trinkets are
        /// chained on only when the step's lane has offline datasets.
        /// </summary>
        public static ITrinketSpace CreateTrinketSpaceForStep(ITrinketSpace outer, IExecutionContext context, WorkflowStep step)
		{
            ITrinketSpace result = outer.Chain(context.CommonTrinkets);

			if (step.Lane.OfflineDatasets.Any())
                result = result.Chain(step.Lane.GetTrinkets(context));

            return result;
		}
	}
}
