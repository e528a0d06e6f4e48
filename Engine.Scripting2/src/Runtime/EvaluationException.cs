namespace Engine.Scripting2.Runtime;

/// <summary>
/// Thrown when evaluating a script fails, e.g. on a division by zero or on calling a value that
/// is not a function.
/// </summary>
public sealed class EvaluationException(string message, Location location) : Exception(message)
{
    public Location Location { get; } = location;
}
