/*
 * Packed script step, holding the script text and a target variable name.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedScriptStep : PackingContainer<PackedSingleConnectionStep>
	{
        public PackedString Script { get; set; }

        public PackedString TargetVariableName { get; set; }
    }
}
