namespace Engine.Scripting2.Syntax;

/// <summary>
/// A member of a module program. Private members are seen only inside their module.
/// </summary>
internal abstract record Declaration(string Name, bool IsPrivate, Location Location);

/// <summary>
/// <c>let name: T = value</c>; the annotation is optional.
/// </summary>
internal sealed record LetDeclaration(string Name, bool IsPrivate, TypeSyntax Annotation, Expr Value, Location Location)
    : Declaration(Name, IsPrivate, Location);

/// <summary>
/// <c>function name(a: T): R => body</c>; without R the result type is that of the body.
/// </summary>
internal sealed record FunctionDeclaration(string Name, bool IsPrivate, IReadOnlyList<(string Name, TypeSyntax Type)> Parameters,
    TypeSyntax ReturnType, Expr Body, Location Location) : Declaration(Name, IsPrivate, Location);

internal sealed record ModuleDeclaration(string Name, IReadOnlyList<Declaration> Members, Location Location)
    : Declaration(Name, false, Location);
