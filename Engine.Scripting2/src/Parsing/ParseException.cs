namespace Engine.Scripting2.Parsing;

/// <summary>
/// Thrown for script text that does not parse, and when such a script is used.
/// </summary>
public sealed class ParseException(string message, Location location) : Exception(message)
{
    public Location Location { get; } = location;
}
