/*
 * Packed decision step: an identity, connections and a fallback, under a plain workflow step
 * parent.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
	public class PackedDecisionStep : PackingContainer<PackedWorkflowStep>
	{
		public PackedString Identity { get; set; }
		public PackedList Connections { get; set; }
		public PackedString FallbackConnection { get; set; }
	}
}
