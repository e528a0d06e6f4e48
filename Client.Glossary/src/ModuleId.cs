namespace Client.Glossary;

/// <summary>
/// Identifies a FlowScript module.
/// </summary>
public readonly record struct ModuleId(Guid Value)
{
    public override string ToString() => Value.ToString();
}
