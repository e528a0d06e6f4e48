namespace Client.Glossary;

/// <summary>
/// Identifies an app across all its versions. ToString gives the bare Guid, which Guid.Parse reads
/// back.
/// </summary>
public readonly record struct AppId(Guid Value)
{
    public static implicit operator Guid(AppId id) => id.Value;

    public override string ToString() => Value.ToString();
}
