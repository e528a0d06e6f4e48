/*
 * Collects converters into a mutable map keyed by type name. Build freezes a copy of that map into
 * a FrozenJsonTypeConverterResolver.
 */
using System.Collections.Frozen;
using ElbeRix.Framework.Serialization.Manual;

namespace ElbeRix.Framework.Json.Manual;

public class JsonTypeConverterResolverBuilder
{
    private readonly Dictionary<string, IJsonTypeConverter> _typeWriters = new();

    public void RegisterTypeConverter(Type type, IJsonTypeConverter typeWriter)
    {
        if (string.IsNullOrWhiteSpace(type.FullName))
            throw new ArgumentException("Full name is missing for type: " + type.Name);

        // A second registration for the same full name throws ArgumentException.
        if (!_typeWriters.TryAdd(type.FullName, typeWriter))
            throw new ArgumentException("Type writer for this type is already registered.");

        // Library-scoped types are additionally registered by their short name
        if (type.FullName.AsSpan().StartsWith("elberix", StringComparison.InvariantCultureIgnoreCase))
        {
            // Add throws if two such types share a short name, such as ElbeRix.A.Item and
            // ElbeRix.B.Item. The full-name entry is already stored by then.
            _typeWriters.Add(type.Name, typeWriter);
        }
    }

    public ITypeConverterResolver Build()
    {
        return new FrozenJsonTypeConverterResolver(_typeWriters.ToFrozenDictionary());
    }
}
