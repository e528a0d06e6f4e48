namespace Client.Glossary;

/// <summary>
/// Identifies one version of a FlowScript module.
/// </summary>
public readonly record struct ModuleVersion(Guid Value)
{
    public override string ToString() => Value.ToString();
}
