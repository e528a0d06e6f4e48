namespace Client.Glossary;

/// <summary>
/// Identifies a step of a workflow. ToString gives the bare Guid, which Guid.TryParse reads back.
/// </summary>
public readonly record struct StepId(Guid Value)
{
    public override string ToString() => Value.ToString();
}
