/*
 * ComponentStep is a workflow step that refers to a component by Guid and holds a parameter
 * expression and a target variable name. It can be built directly from a workflow, or rebuilt from
 * a ComponentStepContainer during JSON unpacking. At run time it creates a ComponentStepInstance
 * that holds a reference back to this step.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Model
{
    public class ComponentStep : SingleConnectionStep, ElbeRix.Framework.Serialization.ITypeConvertable
    {
        public ComponentStep(Guid componentId, Guid identity, string parameterExpression, string targetVariableName, Workflow workflow, IEnumerable<DataNode> dataSources)
            : base(workflow, identity, dataSources)
        {
            ComponentId = componentId;
            ParameterExpression = parameterExpression;
            TargetVariableName = targetVariableName;
        }

        /// <summary>
        /// Used only by the unpacking path: the container's Parent goes to the base class, and the
        /// three decoded values are copied over.
        /// </summary>
        internal ComponentStep(Flow.Engine.Model.TypeConverters.Containers.ComponentStepContainer container, ElbeRix.Framework.Serialization.PackingContext context)
            : base(container.Parent, context)
        {
            ComponentId = container.ComponentId;
            ParameterExpression = container.ParameterExpression;
            TargetVariableName = container.TargetVariableName;
        }


        public Guid ComponentId { get; }
        public string ParameterExpression { get; }
        public string TargetVariableName { get; }

        /// <summary>
        /// Ignores both the trinket space and the runtime context, and returns an already completed
        /// task that wraps a new instance.
        /// </summary>
        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return Task.FromResult<WorkflowStepInstance>(new ComponentStepInstance(this));
        }

        /// <summary>
        /// Returns an empty sequence, so this step reports no variable names, even though it holds
        /// TargetVariableName.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }
    }
}
