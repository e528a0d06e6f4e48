namespace Client.Glossary;

/// <summary>
/// Identifies an element of a navigational app; repeater copies append a suffix, e.g. "row"
/// becomes "row_3". It converts to its string implicitly, for maps keyed by the plain id.
/// </summary>
public readonly record struct NavAppElementId(string Value)
{
    public static implicit operator string(NavAppElementId id) => id.Value;

    public override string ToString() => Value;
}
