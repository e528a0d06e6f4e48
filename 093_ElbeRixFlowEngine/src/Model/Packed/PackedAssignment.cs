/*
 * Packed assignment, holding a variable name plus containers for an expression and for
 * ExtraTrinkets.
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
