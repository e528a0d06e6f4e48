namespace Engine.Scripting2.Typing;

public enum ErrorLevel
{
    Error,
    Warning
}

/// <summary>
/// A problem the type checker found; warnings do not stop a script from running.
/// </summary>
public sealed record TypeError(string Message, ErrorLevel Level);
