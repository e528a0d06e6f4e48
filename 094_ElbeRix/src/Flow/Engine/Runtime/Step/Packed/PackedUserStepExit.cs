/*
 * Packed user step exit with its text, its index as a string and a default flag; it has no parent
 * step data.
 */
using System;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    public class PackedUserStepExit : PackingContainer
    {
        public PackedString Text { get; set; }
        public PackedString Index { get; set; }

        public PackedBoolean IsDefault { get; set; }
    }
}
