/*
 * Bundles the two option values, their display texts, the two selection flags, the initial value
 * and the parent input container into one object. The constructor sets each property once. Every
 * property has a private setter that no code in the class calls, so the values stay as
 * constructed.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class BinaryOptionInputItemContainer
    {
        public BinaryOptionInputItemContainer(
            string optionOneValue,
            string optionTwoValue,
            string optionOneText,
            string optionTwoText,
            bool isOptionOne,
            bool isOptionTwo,
            string initialValue,
            InputInteractionItemContainer parent)
        {
            this.Parent = parent;
            this.OptionOneValue = optionOneValue;
            this.OptionTwoValue = optionTwoValue;
            this.OptionOneText = optionOneText;
            this.OptionTwoText = optionTwoText;
            // The two flags are stored exactly as given. Nothing here ties them to each other or
            // to InitialValue, so both, one or neither may be true.
            this.IsOptionOne = isOptionOne;
            this.IsOptionTwo = isOptionTwo;
            this.InitialValue = initialValue;
        }

        public InputInteractionItemContainer Parent { get; private set; }

        public string OptionOneValue { get; private set; }

        public string OptionTwoValue { get; private set; }

        public string OptionOneText { get; private set; }

        public string OptionTwoText { get; private set; }

        public bool IsOptionOne { get; private set; }

        public bool IsOptionTwo { get; private set; }

        public string InitialValue { get; private set; }
    }
}
