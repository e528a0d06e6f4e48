/*
 * Abstract base types for packed serialization objects; a PackingContainer records the name of the
 * type it unpacks to.
 */
namespace ElbeRix.Framework.Serialization
{
    public abstract class PackedItem
    {
        protected PackedItem() { }
    }

    public abstract class PackingContainer : PackedItem
    {
        public string UnpackedTypeName { get; set; }

        public PackingContainer()
        {
        }
    }
}
