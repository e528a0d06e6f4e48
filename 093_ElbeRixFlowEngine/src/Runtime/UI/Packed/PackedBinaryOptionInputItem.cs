/*
 * Packed input item that offers two options. Each option has a packed value string and a display
 * text, plus its own boolean flag.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedBinaryOptionInputItem : PackingContainer<PackedInputInteractionItem>
    {
        public PackedString OptionOneValue
        {
            get;
            set;
        }

        public PackedString OptionTwoValue
        {
            get;
            set;
        }

        public PackedString OptionOneText
        {
            get;
            set;
        }

        public PackedString OptionTwoText
        {
            get;
            set;
        }

        /// <summary>
        /// IsOptionOne and IsOptionTwo are separate booleans, and nothing in this type ties one to
        /// the other.
        /// </summary>
        public PackedBoolean IsOptionOne
        {
            get;
            set;
        }

        public PackedBoolean IsOptionTwo
        {
            get;
            set;
        }
    }
}
