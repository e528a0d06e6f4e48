namespace Client.Glossary;

/// <summary>
/// Identifies one published version of an app. ToString gives the bare Guid.
/// </summary>
public readonly record struct AppVersion(Guid Value)
{
    public override string ToString() => Value.ToString();
}
