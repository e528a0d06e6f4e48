/*
 * Packed assertion step: a message container and condition text, with single-connection step data
 * as parent.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
	public class PackedAssertionStep : PackingContainer<PackedSingleConnectionStep>
	{
		public PackingContainer Message { get; set; }
		public PackedString Condition { get; set; }
	}
}
