/*
 * Packed assignment step: a packed Assignments list, with single-connection step data as parent.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
	public class PackedAssignmentStep : PackingContainer<PackedSingleConnectionStep>
	{
		public PackedList Assignments { get; set; }
	}
}
