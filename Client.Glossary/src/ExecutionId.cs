namespace Client.Glossary;

/// <summary>
/// Identifies one execution of an app. It converts to and from Guid implicitly, because the
/// engine's executions and resting states keep their identity as a plain Guid.
/// </summary>
public readonly record struct ExecutionId(Guid Value)
{
    public static implicit operator Guid(ExecutionId id) => id.Value;

    public static implicit operator ExecutionId(Guid id) => new(id);

    public override string ToString() => Value.ToString();
}
