/*
 * Holds the current breakpoint list as step identifiers and raises OnBreakpointsUpdated whenever
 * it is replaced or cleared. When a diagnostic connection is present, the service registers itself
 * as the connection's breakpoint receiver on construction and deregisters on Dispose, so lists
 * pushed from the connection flow through ReceiveNewBreakpoints into SetNewBreakpoints.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Diagnostic;

public sealed class BreakpointService : IBreakpointService, IDiagnosticBreakpointReceiver, IDisposable
{
    private readonly IMaybe<IDiagnosticConnection> _diagnosticConnection;

    public BreakpointService(IMaybe<IDiagnosticConnection> diagnosticConnection)
    {
        _diagnosticConnection = diagnosticConnection;
        
        diagnosticConnection.IfSome(x => x.SetBreakpointReceiver(this));
    }

    public void SetNewBreakpoints(List<Guid> breakpoints)
    {
        // The caller's list is kept by reference, so a later ClearBreakPoints empties that same
        // list.
        _breakpoints = breakpoints;

        OnBreakpointsUpdated?.Invoke(this, breakpoints);
    }

    public event EventHandler<List<Guid>> OnBreakpointsUpdated;

    public List<Guid> GetBreakpoints()
    {
        return _breakpoints;
    }

    public void ClearBreakPoints()
    {
        _breakpoints.Clear();
        OnBreakpointsUpdated?.Invoke(this, _breakpoints);
    }

    public void ReceiveNewBreakpoints(List<Guid> breakpoints)
    {
        SetNewBreakpoints(breakpoints);
    }
    
    public void Dispose()
    {
        _diagnosticConnection.IfSome(x => x.RemoveReceiver(this));
    }

    private List<Guid> _breakpoints = new();
}
