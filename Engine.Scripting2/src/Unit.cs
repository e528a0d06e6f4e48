namespace Engine.Scripting2;

/// <summary>
/// The type with a single value, used where a visitor needs no context or result.
/// </summary>
public sealed class Unit
{
    private Unit() { }

    public static Unit Instance { get; } = new();
}
