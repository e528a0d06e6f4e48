/*
 * Bundles the prompt, the current FileReference value and the parent input container for a camera
 * input item. All three are set once in the constructor and are never changed afterwards.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class CameraInputItemContainer
    {
        public CameraInputItemContainer(string prompt, FileReference value, InputInteractionItemContainer parent)
        {
            this.Prompt = prompt;
            this.Value = value;
            this.Parent = parent;
        }

        public string Prompt { get; private set; }

        public FileReference Value { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }
    }
}
