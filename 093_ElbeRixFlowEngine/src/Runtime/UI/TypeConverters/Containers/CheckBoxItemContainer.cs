/*
 * Keeps a check box's prompt, its current value and its initial value together with the parent
 * input container. The current state and the starting state are stored as two separate booleans,
 * each fixed at construction.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class CheckBoxItemContainer
    {
        public CheckBoxItemContainer(
            string prompt,
            bool value,
            bool initialValue,
            InputInteractionItemContainer parent)
        {
            this.Prompt = prompt;
            this.Value = value;
            this.InitialValue = initialValue;
            this.Parent = parent;
        }

        public string Prompt { get; private set; }

        public bool Value { get; private set; }

        public bool InitialValue { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }
    }
}
