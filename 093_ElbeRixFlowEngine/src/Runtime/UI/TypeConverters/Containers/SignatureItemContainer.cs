/*
 * Internal holder of a signature input's FileReference value, its prompt and the parent input
 * container. All three are set once in the constructor.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    internal class SignatureItemContainer
    {
        public SignatureItemContainer(
            FileReference value,
            string prompt,
            InputInteractionItemContainer parent)
        {
            this.Value = value;
            this.Prompt = prompt;
            this.Parent = parent;
        }

        public FileReference Value { get; private set; }

        public string Prompt { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }
    }
}
