/*
 * Holds a check box input item's localized prompt, its default value template, a must-be-checked
 * flag and the parent input container. The constructor stores the arguments unchanged, and private
 * setters keep the values fixed after construction.
 */
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
    public class CheckBoxItemTemplateContainer
    {
        public CheckBoxItemTemplateContainer(
            LocalizedTemplateString prompt,
            TemplateString defaultValue,
            bool mustBeChecked,
            InputInteractionItemTemplateContainer parent
        )
        {
            Prompt = prompt;
            DefaultValue = defaultValue;
            MustBeChecked = mustBeChecked;
            Parent = parent;
        }

        public InputInteractionItemTemplateContainer Parent { get; private set; }
        public LocalizedTemplateString Prompt { get; private set; }
        public TemplateString DefaultValue { get; private set; }
        public bool MustBeChecked { get; private set; }
    }
}
