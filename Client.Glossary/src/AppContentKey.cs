namespace Client.Glossary;

/// <summary>
/// Key of the content a navigational app is started on.
/// </summary>
public readonly record struct AppContentKey(string Value)
{
    public override string ToString() => Value;
}
