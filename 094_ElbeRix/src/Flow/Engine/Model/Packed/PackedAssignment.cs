/*
 * Packed assignment of an expression to a named variable, with an extra trinkets container.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
	public class PackedAssignment : PackingContainer
	{
		public PackedString VariableName { get; set; }
		public PackingContainer Expression { get; set; }

		public PackingContainer ExtraTrinkets { get; set; }
	}
}
