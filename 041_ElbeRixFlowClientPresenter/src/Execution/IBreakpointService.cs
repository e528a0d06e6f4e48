/*
 * Holds breakpoint ids as Guids, which can be read, cleared or replaced, and raises an event with
 * the updated list.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution;

public interface IBreakpointService
{
    List<Guid> GetBreakpoints();
    void ClearBreakPoints();
    void SetNewBreakpoints(List<Guid> breakpoints);
    event EventHandler<List<Guid>> OnBreakpointsUpdated;
}
