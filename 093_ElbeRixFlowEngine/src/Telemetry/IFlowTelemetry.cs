using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace Telemetry;

/// <summary>
/// The host's telemetry: starts spans and creates loggers.
/// </summary>
public interface IFlowTelemetry
{
    FlowTelemetrySpan StartSpan(string name, ActivityContext parentContext, ActivityKind kind);
    FlowTelemetrySpan StartSpan(string name, ActivityKind kind);
    ILogger CreateLogger(string categoryName);
}
