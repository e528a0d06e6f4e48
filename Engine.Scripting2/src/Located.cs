namespace Engine.Scripting2;

/// <summary>
/// A span of script text, from the offset of its first character up to but excluding End.
/// </summary>
public readonly record struct Location(int Start, int End)
{
    public static Location Span(Location from, Location to) => new(from.Start, to.End);
}

/// <summary>
/// An item together with the span of script text it came from.
/// </summary>
public sealed record Located<T>(T Item, Location Location);
