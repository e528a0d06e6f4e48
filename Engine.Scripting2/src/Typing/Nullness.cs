namespace Engine.Scripting2.Typing;

/// <summary>
/// Whether a nullable type's values can be null: never, maybe, or always.
/// </summary>
public enum Nullness
{
    Never,
    Nullable,
    Always
}
