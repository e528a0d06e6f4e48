/*
 * Resolves JSON type converters by type name from a read-only frozen map that
 * JsonTypeConverterResolverBuilder.Build supplies. Both lookups throw ArgumentException for an
 * unregistered name. The interface's registration methods throw NotSupportedException, so the set
 * of converters stays fixed.
 */
using System.Collections.Frozen;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Framework.Json.Manual;

public class FrozenJsonTypeConverterResolver : ITypeConverterResolver
{
    /// <summary>
    /// Keys are full type names, plus the short names the builder adds for types whose full name
    /// starts with "elberix".
    /// </summary>
    private readonly FrozenDictionary<string, IJsonTypeConverter> _writers;

    public FrozenJsonTypeConverterResolver(FrozenDictionary<string, IJsonTypeConverter> writers)
    {
        _writers = writers;
    }

    public IJsonTypeConverter ResolveTypeConverter(Type type)
    {
        if (!_writers.TryGetValue(type.FullName!, out var typeWriter))
            throw new ArgumentException("Type writer with this name is not registered: " + type.FullName);

        return typeWriter;
    }

    /// <summary>
    /// Matches the given text exactly, so a short name such as "Item" finds only a converter the
    /// builder also stored under that short name.
    /// </summary>
    public IJsonTypeConverter ResolveTypeConverter(string fullTypeName)
    {
        if (!_writers.TryGetValue(fullTypeName, out var typeWriter))
            throw new ArgumentException("Type writer with this name is not registered: " + fullTypeName);

        return typeWriter;
    }

    /// <summary>
    /// The converters are frozen at build time; register them on JsonTypeConverterResolverBuilder.
    /// </summary>
    void ITypeConverterResolver.RegisterTypeConverter(Type type, IJsonTypeConverter typeConverter)
        => throw new NotSupportedException("A frozen resolver takes no further type converters.");

    void ITypeConverterResolver.RegisterSubResolver(ITypeConverterResolver defaultResolver)
        => throw new NotSupportedException("A frozen resolver takes no sub-resolvers.");
}
