/*
 * Forms the abstract base for steps where a workflow can start. It is a single-connection step
 * whose runtime instance records the login of the starting user. Packing adds a
 * PackedWorkflowEntryPoint layer over the single-connection data. Unpacking registers the entry
 * point with the workflow currently on the packing context.
 */
using System.Collections;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Collections;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	/// <summary>
	/// Marks a step as a potential entry point to start a workflow at.
	/// </summary>
	public abstract class WorkflowEntryPoint : SingleConnectionStep
	{
		protected WorkflowEntryPoint(Workflow workflow) : base(workflow)
		{}

		public override WorkflowStepInstance CreateInstance(ITrinketSpace trinkets, IExecutionContext runtimeContext)
		{
			// The login comes from the executing context's UserIdentity.
			return new EntryPointInstance(this, runtimeContext.UserIdentity.Login);
		}

		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			// Reports no variables, and subclasses such as UserEntryPoint override this.
			yield break;
		}

		public PackedWorkflowEntryPoint PackWorkflowEntryPoint(PackingContext packingContext)
		{
			// Carries no fields of its own and only adds a layer around PackSingleConnectionStep.
			return new PackedWorkflowEntryPoint().WithParent(PackSingleConnectionStep(packingContext));
		}

		protected WorkflowEntryPoint(PackedWorkflowEntryPoint packed, PackingContext context)
			: base(packed.Parent, context)
		{
			// This runs before a subclass constructor body, so the workflow receives the entry
			// point before fields like UserEntryPoint's roles are set.
			context.Peek<Workflow>().AddEntryPoint(this);
		}
	}
}
