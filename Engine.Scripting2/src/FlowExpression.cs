using Engine.Scripting2.Parsing;
using Engine.Scripting2.Syntax;

namespace Engine.Scripting2;

/// <summary>
/// A parsed script expression. Text that did not parse gives an expression with ParseErrors,
/// which the type checker passes over and which fails when evaluated.
/// </summary>
public sealed class FlowExpression
{
    internal FlowExpression(string source, Expr root, IReadOnlyList<ParseError> parseErrors)
    {
        Source = source;
        Root = root;
        ParseErrors = parseErrors;
    }

    public string Source { get; }

    public IReadOnlyList<ParseError> ParseErrors { get; }

    internal Expr Root { get; }
}
