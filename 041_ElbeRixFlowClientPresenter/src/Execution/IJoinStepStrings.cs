/*
 * Waiting and refresh texts shown by a join step.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IJoinStepStrings
    {
        string WaitingText { get; }
        string RefreshText { get; }
    }
}
