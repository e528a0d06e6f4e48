/*
 * Holds a date picker input item's localized prompt, its default value template, whether an empty
 * value is allowed and the parent input container. The constructor assigns the four arguments to
 * properties whose private setters keep them fixed afterwards.
 */
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
    public class DatePickerItemTemplateContainer
    {
        public DatePickerItemTemplateContainer(
            LocalizedTemplateString prompt,
            TemplateString defaultValue,
            bool allowEmpty,
            InputInteractionItemTemplateContainer parent
        )
        {
            Prompt = prompt;
            DefaultValue = defaultValue;
            AllowEmpty = allowEmpty;
            Parent = parent;
        }

        public bool AllowEmpty { get; private set; }

        public InputInteractionItemTemplateContainer Parent { get; private set; }

        public LocalizedTemplateString Prompt { get; private set; }

        public TemplateString DefaultValue { get; private set; }
    }
}
