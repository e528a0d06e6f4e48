/*
 * Packed form of a location input item: a nested prompt, default value and failure text, and a
 * flag for whether failure is allowed, over the input interaction item layer.
 */
using ElbeRix.Flow.Engine.Model.UI.Packed;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedLocationInputItemTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
    {
        public PackingContainer Prompt { get; set; }
        public PackingContainer DefaultValue { get; set; }
        public PackingContainer FailureText { get; set; }
        public PackedBoolean AllowFailure { get; set; }
    }
}
