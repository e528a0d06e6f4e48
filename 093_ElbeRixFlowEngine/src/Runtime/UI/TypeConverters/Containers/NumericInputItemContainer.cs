/*
 * Internal holder of a numeric input's prompt, current value, initial value and parent input
 * container. Both numbers are nullable decimals, so either may be absent.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    internal class NumericInputItemContainer
    {
        public NumericInputItemContainer(string prompt, decimal? value, decimal? initialValue, InputInteractionItemContainer parent)
        {
            this.Prompt = prompt;
            this.Value = value;
            this.Parent = parent;
            this.InitialValue = initialValue;
        }

        public string Prompt { get; private set; }

        public decimal? Value { get; private set; }

        public decimal? InitialValue { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }
    }
}
