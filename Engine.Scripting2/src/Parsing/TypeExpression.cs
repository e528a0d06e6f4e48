using Engine.Scripting2.Syntax;

namespace Engine.Scripting2.Parsing;

/// <summary>
/// A parsed type whose names are not yet looked up; <c>TypeChecker.Check</c> resolves it.
/// </summary>
public sealed class TypeExpression
{
    internal TypeExpression(string source, TypeSyntax syntax)
    {
        Source = source;
        Syntax = syntax;
    }

    public string Source { get; }

    internal TypeSyntax Syntax { get; }
}
