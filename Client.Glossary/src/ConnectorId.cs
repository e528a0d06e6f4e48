namespace Client.Glossary;

/// <summary>
/// Identifies a connector that serves treasures and data.
/// </summary>
public readonly record struct ConnectorId(Guid Value)
{
    public override string ToString() => Value.ToString();
}
