/*
 * Step directions. Push and Forwards are aliases of Forward (0), while Refresh and Success are
 * fixed at 3 and 4.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public enum ExecutionMovement
    {
        Forward,
        Backward,
        None,
        Push = Forward,
        Forwards = Forward,
        Refresh = 3,
        Success = 4
    }
}
