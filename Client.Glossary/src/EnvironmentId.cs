namespace Client.Glossary;

/// <summary>
/// Identifies an environment of an organization.
/// </summary>
public readonly record struct EnvironmentId(Guid Value)
{
    public override string ToString() => Value.ToString();
}
