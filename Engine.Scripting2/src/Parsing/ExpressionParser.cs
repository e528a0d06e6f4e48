using Engine.Scripting2.Syntax;

namespace Engine.Scripting2.Parsing;

/// <summary>
/// Parses script expressions, types and module programs.
/// </summary>
public sealed class ExpressionParser
{
    private ExpressionParser() { }

    public static ExpressionParser Instance { get; } = new();

    /// <summary>
    /// Never throws: text that does not parse gives an expression carrying the first syntax
    /// error in ParseErrors.
    /// </summary>
    public FlowExpression ParseExpression(string source)
    {
        source ??= "";
        try
        {
            return new FlowExpression(source, new Parser(source).ParseExpressionToEnd(), []);
        }
        catch (ParseException e)
        {
            return new FlowExpression(source, new ErrorExpr(new Location(0, source.Length)),
                [new ParseError(new Located<string>(e.Message, e.Location))]);
        }
    }

    /// <summary>
    /// Throws a <see cref="ParseException"/> for text that is not a type.
    /// </summary>
    public TypeExpression ParseType(string source) => new(source, new Parser(source).ParseTypeToEnd());

    /// <summary>
    /// The text is parsed when the program is first used, so syntax errors are thrown then.
    /// </summary>
    public FlowProgram ParseProgramLazy(string source) => new(source, text => new Parser(text).ParseProgram());

    /// <summary>
    /// The line and column of the first and of the last character of the location; empty when
    /// the location lies outside the script.
    /// </summary>
    public static Maybe<(Position, Position)> FindLineAndColumn(string script, Location location)
    {
        if (script is null || location.Start < 0 || location.End > script.Length || location.Start > location.End)
            return Maybe.None;

        return (PositionOf(script, location.Start), PositionOf(script, Math.Max(location.Start, location.End - 1)));
    }

    private static Position PositionOf(string script, int offset)
    {
        var lineStart = offset == 0 ? 0 : script.LastIndexOf('\n', offset - 1) + 1;
        var line = 1 + script.AsSpan(0, lineStart).Count('\n');
        return new Position(line, offset - lineStart + 1);
    }
}
