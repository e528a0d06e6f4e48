/*
 * Callback that receives a new list of breakpoint ids as Guids.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public interface IDiagnosticBreakpointReceiver
{
    void ReceiveNewBreakpoints(List<Guid> breakpoints);
}
