/*
 * Packed form of a two-option input: each option's value and text, and one flag per option.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedBinaryOptionInputItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString OptionOneValue { get; set; }
        public PackedString OptionTwoValue { get; set; }
        public PackedString OptionOneText { get; set; }
        public PackedString OptionTwoText { get; set; }
        public PackedBoolean IsOptionOne { get; set; }
        public PackedBoolean IsOptionTwo { get; set; }
    }
}
