/*
 * Resolves a written type into a Tau, one case per kind of syntax. Nested parts go through the
 * same call and append to one shared error list, so problems are collected and resolution goes on
 * with Unknown in their place.
 */
using Engine.Scripting2.Syntax;
using Engine.Scripting2.Typing.Types;

namespace Engine.Scripting2.Typing;

/// <summary>
/// Turns written types into types, looking names up in the universe or, for <c>Module.name</c>,
/// in the given modules. An unknown name is reported and read as unknown.
/// </summary>
internal static class TypeResolution
{
    public static Tau Resolve(TypeSyntax syntax, IEnvironment<TypeConstructor> universe, IEnvironment<ITypeContainer> modules,
        List<Located<TypeError>> errors)
    {
        Tau Go(TypeSyntax s) => Resolve(s, universe, modules, errors);

        switch (syntax)
        {
            case NamedType named:
            {
                // All but the last segment form the module path, and a single name gets no
                // namespace. For Outer.Inner.name, the namespace is Outer.Inner and the name
                // looked up is name.
                var ns = named.Path.Count > 1 ? new TypeNamespace(named.Path.Take(named.Path.Count - 1).ToList()) : null;
                if (Tau.TraverseReference(named.Path[^1], ns, [], universe, modules).TryGetValue(out var type))
                    return type;
                errors.Add(new(new TypeError($"Unknown type '{string.Join(".", named.Path)}'", ErrorLevel.Error), named.Location));
                return Tau.Unknown;
            }
            case TextLiteralType text:
                return Tau.TextLiteral(text.Value);
            case BooleanLiteralType boolean:
                return Tau.BooleanLiteral(boolean.Value);
            case RecordType record:
            {
                var members = new Dictionary<string, Tau>();
                foreach (var (name, _, type) in record.Members)
                {
                    // Go runs before TryAdd, so a duplicate member's own errors are still
                    // reported. The first declaration's type is kept.
                    if (!members.TryAdd(name, Go(type)))
                        errors.Add(new(new TypeError($"The member '{name}' is declared twice", ErrorLevel.Error), type.Location));
                }

                // The optional names come from every written member, duplicates included.
                return Tau.Record(members, record.Members.Where(m => m.Optional).Select(m => m.Name).ToHashSet());
            }
            case SequenceType sequence:
                return Tau.Sequence(Go(sequence.ElementType));
            case NullableType nullable:
                // A written nullable gets the plain Nullable nullness, so Widen leaves it
                // unchanged.
                return Tau.Nullable(Go(nullable.Inner), Nullness.Nullable);
            case UnionType union:
                return Tau.Union(union.Cases.Select(Go).ToArray());
            case FunctionType function:
                return Tau.Function(function.Parameters.Select(Go).ToList(), Go(function.Result));
            default:
                // Any other kind of syntax reads as Unknown and adds no error.
                return Tau.Unknown;
        }
    }
}
