/*
 * Models a join point with one outgoing connection. It has no settings of its own, so its runtime
 * instance is built from the step alone, and packing stores only the base single-connection data
 * as the parent.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Engine.Model.Packed;


namespace ElbeRix.Flow.Engine.Model
{
    public class JoinStep : SingleConnectionStep, ICanBePacked
    {
        public JoinStep(Workflow workflow) : base(workflow) { }

        public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
        {
            // Neither the trinkets nor the context are used.
            return new JoinStepInstance(this);
        }

        public override IEnumerable<string> GetNamesOfUsedVariables()
        {
            yield break;
        }

        public Guid SplitStepIdentity { get; private set; }

        #region ICanBePacked Members

        public PackingContainer Pack(PackingContext packingContext)
        {
            // The packed form holds nothing besides its parent.
            return new PackedJoinStep().WithParent(PackSingleConnectionStep(packingContext));
        }

        public JoinStep( PackedJoinStep packed, PackingContext packingContext)
            : base(packed.Parent, packingContext) { }
        #endregion
    }
}
