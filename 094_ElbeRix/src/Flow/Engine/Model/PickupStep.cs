using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Packed;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model
{
	/// <summary>
	/// Picks up an item for the current user's login, which is captured when the instance is
	/// created.
	/// </summary>
	public class PickupStep : SingleConnectionStep, ICanBePacked
	{
		public PickupStep(Workflow workflow)
			:base (workflow)
		{
		}


		public override WorkflowStepInstance CreateInstance( ITrinketSpace trinkets, IExecutionContext runtimeContext )
		{
			return new PickupStepInstance(this, runtimeContext.UserIdentity.Login);
		}


		public override IEnumerable<string> GetNamesOfUsedVariables()
		{
			// we could get the SUBJECT of the entry that we re-submit,
			// but seeing as we don't do that, there are no variables.
			yield break;
		}


		/// <summary>
		/// Adds nothing of its own; all state lives in the packed single-connection parent.
		/// </summary>
		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedPickupStep()
				.WithParent(PackSingleConnectionStep(packingContext));
		}


		public PickupStep(PackedPickupStep packed, PackingContext packingContext)
			:base(packed.Parent, packingContext)
		{
		}
	}
}
