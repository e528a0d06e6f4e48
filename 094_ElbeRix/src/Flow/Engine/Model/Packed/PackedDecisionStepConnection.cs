/*
 * One packed decision connection: a target string and its rule as text.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
	public class PackedDecisionStepConnection : PackingContainer
	{
		public PackedString Target { get; set; }
		public PackedString Rule { get; set; }
	}
}
