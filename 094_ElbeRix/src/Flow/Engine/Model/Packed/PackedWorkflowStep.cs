/*
 * Holds a packed workflow step's designer label, identity and lane identity as strings.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
	public class PackedWorkflowStep : PackingContainer
	{
		public PackedString DesignerLabel { get; set; }
		public PackedString Identity { get; set; }
		public PackedString LaneIdentity { get; set; }
	}
}
