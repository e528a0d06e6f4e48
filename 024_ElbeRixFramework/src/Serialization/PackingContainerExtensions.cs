/*
 * Sets a container's parent and returns that same instance with its own type, so calls can be
 * chained.
 */
namespace ElbeRix.Framework.Serialization
{
    public static class PackingContainerExtensions
    {
        public static T WithParent<T>(this T packed, PackingContainer parent) where T : PackingContainerWithParent
        {
            packed.GenericParent = parent;
            return packed;
        }
    }
}
