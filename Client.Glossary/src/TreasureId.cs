namespace Client.Glossary;

/// <summary>
/// Identifies a stored blob (treasure).
/// </summary>
public readonly record struct TreasureId(Guid Value)
{
    public override string ToString() => Value.ToString();
}
