namespace Client.Glossary;

/// <summary>
/// Identifies an organization a client can sign in to.
/// </summary>
public readonly record struct OrganizationId(Guid Value)
{
    public override string ToString() => Value.ToString();
}
