/*
 * Plain packing container for one user step exit: its text, its index as a string, and two packed
 * flags for default and always-enabled.
 */
namespace ElbeRix.Flow.Engine.Runtime.Step.Packed
{
    using Framework.Serialization;

    public class PackedUserStepExit : PackingContainer
    {
        public PackedString Text { get; set; }
        public PackedString Index { get; set; }
        public PackedBoolean IsDefault { get; set; }
        public PackedBoolean IsAlwaysEnabled { get; set; }
    }
}
