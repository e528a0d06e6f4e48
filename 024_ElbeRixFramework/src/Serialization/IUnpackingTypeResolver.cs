/*
 * Picks the System.Type to unpack a given PackingContainer or subtype into.
 */
namespace ElbeRix.Framework.Serialization
{
    public interface IUnpackingTypeResolver
    {
        System.Type ResolveUnpackedType<TPacked>(TPacked packed) where TPacked : PackingContainer;
    }
}
