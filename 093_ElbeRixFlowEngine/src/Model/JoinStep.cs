/*
 * Models a join point in a workflow, a step with no data sources and no variables that creates a
 * JoinStepInstance at run time. Its packed form carries nothing beyond the single-connection base
 * data.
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
    public class JoinStep : SingleConnectionStep, ICanBePacked, ITypeConvertable
    {
        /// <summary>
        /// An empty data node array means the join declares no data sources.
        /// </summary>
        public JoinStep(Workflow workflow) : base(workflow, new DataNode[0])
        {
        }

        protected override Task<WorkflowStepInstance> CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            return Task.FromResult<WorkflowStepInstance>(new JoinStepInstance(this));
        }

        /// <summary>
        /// A join contributes no variable names, so the sequence is empty.
        /// </summary>
        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        #region Packing/Unpacking
        /// <summary>
        /// PackedJoinStep gets no fields of its own; all state comes from the parent packed by
        /// PackSingleConnectionStep.
        /// </summary>
        public PackingContainer Pack(PackingContext packingContext)
        {
            return new PackedJoinStep().WithParent(PackSingleConnectionStep(packingContext));
        }

        /// <summary>
        /// Only the base state is restored, since the join has no fields of its own.
        /// </summary>
        public JoinStep(PackedJoinStep packed, PackingContext packingContext) : base(packed.Parent, packingContext)
        {
        }

        public JoinStep(JoinStepContainer container, PackingContext context) : base(container.Parent, context)
        {
        }
        #endregion
    }
}
