namespace Client.Glossary;

/// <summary>
/// Identifies a diagnostic (debugging) session.
/// </summary>
public readonly record struct DiagnosticSessionId(Guid Value)
{
    public override string ToString() => Value.ToString();
}
