/*
 * Packed form of a numeric input item: a nested prompt and default value and an AllowEmpty flag,
 * over the input interaction item layer.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedNumericInputItemTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
    {
        public PackingContainer Prompt { get; set; }
        public PackingContainer DefaultValue { get; set; }
        public PackedBoolean AllowEmpty { get; set; }
    }
}
