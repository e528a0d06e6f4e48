/*
 * Base for executions identified by a Guid, with a helper that layers the trinket spaces a
 * workflow step can see.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using System.Dynamic;
    using System.Linq;
    using System.Threading.Tasks;
    using Context;
    using Data;
    using Model;
    using Scripting;
    using State;
    using Step;
    using Framework;
    using Framework.Diagnostic;
    using Framework.Util;
    using Trinket = Data.Trinket;

    public abstract class Execution
    {
        public Execution(Guid identity)
        {
            this.Identity = identity;
        }

        public Guid Identity { get; }

        public static async ValueTask<ITrinketSpace> CreateTrinketSpaceForStep(ITrinketSpace outer,
            IExecutionContext context,
            WorkflowStep step)
        {
            // The step's view starts as the outer space chained with the context's common
            // trinkets. Lane trinkets are chained on last, and they are fetched only when the lane
            // has offline datasets.
            ITrinketSpace result = outer.Chain(context.CommonTrinkets);


            if (step.Lane.OfflineDatasets.Any())
            {
                result = result.Chain(await step.Lane.GetTrinkets(context));
            }


            return result;
        }
    }
}
