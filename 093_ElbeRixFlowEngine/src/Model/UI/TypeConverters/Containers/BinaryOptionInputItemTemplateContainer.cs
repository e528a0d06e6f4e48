/*
 * Holds the settings of a two-option input item as read-only values: a value and a localized text
 * for each option, a default value, a RefuseOptionOne flag and the owning input container. The
 * constructor stores each argument as given, without checks or copying, and every setter is
 * private, so the values stay fixed after construction.
 */
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
    public class BinaryOptionInputItemTemplateContainer
    {
        public BinaryOptionInputItemTemplateContainer(
            TemplateString optionOneValue,
            TemplateString optionTwoValue,
            bool refuseOptionOne,
            TemplateString defaultValue,
            LocalizedTemplateString optionOneText,
            LocalizedTemplateString optionTwoText,
            InputInteractionItemTemplateContainer parent
        )
        {
            OptionOneValue = optionOneValue;
            OptionTwoValue = optionTwoValue;
            RefuseOptionOne = refuseOptionOne;
            DefaultValue = defaultValue;
            OptionOneText = optionOneText;
            OptionTwoText = optionTwoText;
            Parent = parent;
        }

        /// <summary>
        /// Link back to the enclosing input item container; it is set once, by the constructor.
        /// </summary>
        public InputInteractionItemTemplateContainer Parent { get; private set; }
        public TemplateString OptionOneValue { get; private set; }
        public TemplateString OptionTwoValue { get; private set; }
        public bool RefuseOptionOne { get; private set; }
        public TemplateString DefaultValue { get; private set; }
        public LocalizedTemplateString OptionOneText { get; private set; }
        public LocalizedTemplateString OptionTwoText { get; private set; }
    }
}
