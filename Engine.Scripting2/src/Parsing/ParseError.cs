namespace Engine.Scripting2.Parsing;

/// <summary>
/// A syntax error, with the span of text where it was found.
/// </summary>
public sealed record ParseError(Located<string> Message);

/// <summary>
/// A place in script text; lines and columns count from 1.
/// </summary>
public readonly record struct Position(int Line, int Column);
