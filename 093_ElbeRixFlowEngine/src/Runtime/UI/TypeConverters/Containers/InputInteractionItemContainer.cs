/*
 * Wraps an InteractionItemContainer as the Parent of the input item containers in this namespace.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class InputInteractionItemContainer
    {
        public InputInteractionItemContainer(InteractionItemContainer parent)
        {
            this.Parent = parent;
        }

        public InteractionItemContainer Parent { get; private set; }
    }
}
