/*
 * Packed user step connection: target and condition strings, a text container, and flags for being
 * the default and for being always enabled.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedUserStepConnection : PackingContainer
    {
        public PackedString Target { get; set; }
        public PackedString Condition { get; set; }
        public PackingContainer Text { get; set; }
        public PackedBoolean IsDefault { get; set; }
        public PackedBoolean IsAlwaysEnabled { get; set; }
    }
}
