namespace Client.Glossary;

/// <summary>
/// Identifies an execution waiting in the offline queue.
/// </summary>
public readonly record struct QueuedExecutionId(Guid Value)
{
    public override string ToString() => Value.ToString();
}
