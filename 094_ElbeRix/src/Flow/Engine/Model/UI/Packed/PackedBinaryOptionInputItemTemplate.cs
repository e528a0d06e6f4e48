/*
 * Holds the packed settings of a two-choice input item: a value and a text for each option, a
 * default value, and a flag on the first option. Every member is a plain field behind a
 * pass-through property, so nothing is checked, converted or filled in here, and an unset member
 * reads back as null.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
    public class PackedBinaryOptionInputItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
    {
        private PackingContainer optionOneValue;
        private PackingContainer optionTwoValue;
        /// <summary>
        /// This is the only member typed as PackedBoolean; the others are general PackingContainer
        /// values that accept whatever packed content is assigned.
        /// </summary>
        private PackedBoolean refuseOptionOne;
        private PackingContainer defaultValue;
        private PackingContainer optionOneText;
        private PackingContainer optionTwoText;

        public PackingContainer OptionOneValue
        {
            get => optionOneValue;
            set => optionOneValue = value;
        }

        public PackingContainer OptionTwoValue
        {
            get => optionTwoValue;
            set => optionTwoValue = value;
        }

        public PackedBoolean RefuseOptionOne
        {
            get => refuseOptionOne;
            set => refuseOptionOne = value;
        }

        public PackingContainer DefaultValue
        {
            get => defaultValue;
            set => defaultValue = value;
        }

        public PackingContainer OptionOneText
        {
            get => optionOneText;
            set => optionOneText = value;
        }

        public PackingContainer OptionTwoText
        {
            get => optionTwoText;
            set => optionTwoText = value;
        }
    }
}
