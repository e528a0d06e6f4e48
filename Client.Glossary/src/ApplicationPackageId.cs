namespace Client.Glossary;

/// <summary>
/// Identifies an application package, the unit in which apps are delivered to clients.
/// </summary>
public readonly record struct ApplicationPackageId(Guid Value)
{
    public override string ToString() => Value.ToString();
}
