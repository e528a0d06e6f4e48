/*
 * Packed checkpoint step: title and text containers, with single-connection step data as parent.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
	public class PackedCheckpointStep : PackingContainer<PackedSingleConnectionStep>
	{
		public PackingContainer Title { get; set; }
		public PackingContainer Text { get; set; }
	}
}
