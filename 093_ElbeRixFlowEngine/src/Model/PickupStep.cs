/*
 * Models a pickup step, a step with no data sources and no variables. Its instance records the
 * login of the user running the current execution context. A HandoverStep exposes it through
 * AdjacentPickupStepOrNull when it is the handover's direct target.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Model.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model
{
    public class PickupStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
    {
        public PickupStep(Workflow workflow) : base(workflow, new DataNode[0])
        {
        }

        /// <summary>
        /// The login is read from runtimeContext when the instance is created, so the instance is
        /// bound to the user of that execution.
        /// </summary>
        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return Task.FromResult<WorkflowStepInstance>(new PickupStepInstance(this, runtimeContext.UserIdentity.Login));
        }

        /// <summary>
        /// A pickup contributes no variable names.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        #region Pack/Unpack
        /// <summary>
        /// Only the single-connection base data is packed; PackedPickupStep gets no fields of its
        /// own.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedPickupStep().WithParent(PackSingleConnectionStep(packingContext));
        }

        /// <summary>
        /// Only the base state is restored, since the pickup has no fields of its own.
        /// </summary>
        public PickupStep(PackedPickupStep packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
        }

        public PickupStep(PickupStepContainer container, PackingContext context) : base(container.Parent, context)
        {
        }
        #endregion
    }
}
