/*
 * Wraps an InteractionItemContainer as the parent of a multi-input interaction item.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    public class MultiInputInteractionItemContainer
    {
        public MultiInputInteractionItemContainer(InteractionItemContainer parent)
        {
            this.Parent = parent;
        }

        public InteractionItemContainer Parent { get; private set; }
    }
}
