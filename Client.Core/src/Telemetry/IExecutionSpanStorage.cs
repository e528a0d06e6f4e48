namespace Client.Core.Telemetry;

/// <summary>The recorded spans of executions.</summary>
public interface IExecutionSpanStorage
{
    ValueTask Clear();
}
