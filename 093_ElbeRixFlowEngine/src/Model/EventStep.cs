/*
 * Models a step driven by an event trigger configuration. It takes no data sources and inherits
 * its single outgoing connection from SingleConnectionStep. Its instance only wraps the step, and
 * the only variables it reports are those referenced by the configuration's filter expression,
 * including any inside function calls.
 */
using ElbeRix.Flow.Engine.Model.Triggers;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Runtime;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;

namespace ElbeRix.Flow.Engine.Model
{
    public class EventStep : SingleConnectionStep, ITypeConvertable
    {
        public EventStep(Workflow workflow, EventTriggerConfiguration configuration) : base(workflow, Enumerable.Empty<DataNode>())
        {
            this.Configuration = configuration;
        }

        public EventStep(EventStepContainer container, PackingContext context) : base(container.Parent, context)
        {
            this.Configuration = container.Configuration;
        }

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return Task.FromResult<WorkflowStepInstance>(new EventStepInstance(this));
        }
        
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            // If either the configuration or its filter is null, the step reports no variables.
            foreach (var usedVariable in this.Configuration?.Filter?.FindAllValueSymbolsWithFunctions() ?? Enumerable.Empty<string>())
            {
                yield return usedVariable;
            }
        }

        public EventTriggerConfiguration Configuration { get; }
    }
}
