namespace Engine.Scripting2.Syntax;

/// <summary>
/// A type as written in a script, before its names are looked up.
/// </summary>
internal abstract record TypeSyntax(Location Location);

/// <summary>
/// Path holds the module names followed by the type name, e.g. <c>Outer.Inner.name</c>.
/// </summary>
internal sealed record NamedType(IReadOnlyList<string> Path, Location Location) : TypeSyntax(Location);

internal sealed record TextLiteralType(string Value, Location Location) : TypeSyntax(Location);

internal sealed record BooleanLiteralType(bool Value, Location Location) : TypeSyntax(Location);

internal sealed record RecordType(IReadOnlyList<(string Name, bool Optional, TypeSyntax Type)> Members, Location Location) : TypeSyntax(Location);

internal sealed record SequenceType(TypeSyntax ElementType, Location Location) : TypeSyntax(Location);

internal sealed record NullableType(TypeSyntax Inner, Location Location) : TypeSyntax(Location);

internal sealed record UnionType(IReadOnlyList<TypeSyntax> Cases, Location Location) : TypeSyntax(Location);

internal sealed record FunctionType(IReadOnlyList<TypeSyntax> Parameters, TypeSyntax Result, Location Location) : TypeSyntax(Location);
