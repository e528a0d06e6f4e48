namespace Engine.Scripting2.Typing;

/// <summary>
/// A named type as declared in a universe or module. It takes no type arguments.
/// </summary>
public sealed record TypeConstructor(Tau Type)
{
    public Maybe<Tau> Apply(IReadOnlyList<Tau> arguments) => arguments.Count == 0 ? Type : Maybe.None;
}
