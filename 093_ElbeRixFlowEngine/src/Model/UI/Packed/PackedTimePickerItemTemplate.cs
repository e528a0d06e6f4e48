/*
 * Packed time picker item over the input interaction item layer: a nested prompt and default value
 * and an AllowEmpty flag.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedTimePickerItemTemplate : ElbeRix.Framework.Serialization.PackingContainer<PackedInputInteractionItemTemplate>
    {
        public PackingContainer Prompt { get; set; }
        public PackingContainer DefaultValue { get; set; }
        public PackedBoolean AllowEmpty { get; set; }
    }
}
