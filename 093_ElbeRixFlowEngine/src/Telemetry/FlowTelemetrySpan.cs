using System.Diagnostics;

namespace Telemetry;

/// <summary>
/// One started span of the Flow telemetry; a span started while nobody listens has no activity and
/// records nothing. Disposing ends the span.
/// </summary>
public sealed class FlowTelemetrySpan(Activity activity) : IDisposable
{
    public void SetAttribute(string key, string value)
    {
        activity?.SetTag(key, value);
    }

    public void SetErrorStatus(string description, string errorType)
    {
        activity?.SetStatus(ActivityStatusCode.Error, description);
        activity?.SetTag("error.type", errorType);
    }

    /// <summary>
    /// Sets error status from the exception and records it on the span.
    /// </summary>
    public void Fail(Exception ex)
    {
        SetErrorStatus(ex.Message, ex.GetType().FullName);
        activity?.AddException(ex);
    }

    public void Dispose()
    {
        activity?.Dispose();
    }
}
