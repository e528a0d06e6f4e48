/*
 * Holds a location input's prompt and its current value as a string, plus the parent input
 * container. It also carries whether a failed lookup is allowed and the text shown for that
 * failure.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class LocationInputItemContainer
    {
        public LocationInputItemContainer(string prompt, string value, bool allowFailure, string failureText, InputInteractionItemContainer parent)
        {
            this.Prompt = prompt;
            this.Value = value;
            this.AllowFailure = allowFailure;
            this.FailureText = failureText;
            this.Parent = parent;
        }

        public string Prompt { get; private set; }

        public string Value { get; private set; }

        public bool AllowFailure { get; private set; }

        public string FailureText { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }
    }
}
