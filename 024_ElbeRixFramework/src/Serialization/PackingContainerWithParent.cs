/*
 * Adds a typed link from a packed container to a parent container, reachable both as the typed
 * Parent and, untyped, through GenericParent.
 */
namespace ElbeRix.Framework.Serialization
{
    public abstract class PackingContainerWithParent : PackingContainer
    {
        public abstract PackingContainer GenericParent { get; set; }
    }

    public abstract class PackingContainer<TParent> : PackingContainerWithParent where TParent : PackingContainer
    {
        public TParent Parent { get; private set; }

        public override PackingContainer GenericParent
        {
            get
            {
                return Parent;
            }
            set
            {
                // The cast throws InvalidCastException when the value is not a TParent; a null
                // value passes and clears Parent.
                Parent = (TParent)value;
            }
        }
    }
}
