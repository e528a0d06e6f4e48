/*
 * Carries the trinket space of a joined execution and packs it as a TrinketDictionary, which
 * unpacking restores as the space.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Packed;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime
{
	public class JoinedWorkflowExecution : ICanBePacked
	{
		private readonly ITrinketSpace trinkets;

		public JoinedWorkflowExecution(ITrinketSpace trinkets)
		{
			this.trinkets = trinkets;
		}

		public ITrinketSpace Trinkets
		{
			get { return trinkets; }
		}

		public PackingContainer Pack(PackingContext packingContext)
		{
			// Wraps the space in a TrinketDictionary first, so whatever ITrinketSpace was given,
			// the packed and restored form is a TrinketDictionary.
			return new PackedJoinedWorkflowExecution
			{
				Trinkets = Packer.Pack(new TrinketDictionary(trinkets), packingContext)
			};
		}

		public JoinedWorkflowExecution(PackedJoinedWorkflowExecution packed, PackingContext context)
		{
			trinkets = context.Unpack<TrinketDictionary>(packed.Trinkets);
		}
	}
}
