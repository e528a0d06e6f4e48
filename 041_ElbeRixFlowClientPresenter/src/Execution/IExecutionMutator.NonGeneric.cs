/*
 * Commands that drive a running workflow: move forward, next or back, quit, pause, reload, run
 * background triggers, and set diagnostic mode and breakpoints.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution;

public interface IExecutionMutator
{
    /// <summary>
    /// MoveForward and MoveNext take the same callbacks, for progress messages, checkpoints, and
    /// pinned steps being added or removed.
    /// </summary>
    Task<Response> MoveForward(
        Action<IMaybe<string>> onProgressMessage,
        Action<string, string> onCheckpoint,
        Action<IPinnedStepQuerist> onPinnedStepAdded,
        Action<IEnumerable<PinnedStepId>> onPinnedStepRemoved);

    Task<Response> MoveNext(
        Action<IMaybe<string>> onProgressMessage,
        Action<string, string> onCheckpoint,
        Action<IPinnedStepQuerist> onPinnedStepAdded,
        Action<IEnumerable<PinnedStepId>> onPinnedStepRemoved);

    Task<Response> QuitAll();

    Task<Response> QuitLocal();

    Task<Response> Pause();

    /// <summary>
    /// Returns pinned step ids instead of a Response; the flag defaults to false.
    /// </summary>
    Task<IReadOnlyCollection<PinnedStepId>>
        MoveBack(bool allowBackingOverIrreversibleSteps = false);

    Task<Response> Reload();

    Task<Response> ReloadOnVariableChange(string variable);

    /// <summary>
    /// Takes a publisher, a callback that receives failure text, and an asynchronous boolean check;
    /// StopTriggers is its counterpart.
    /// </summary>
    void StartTriggers(IPublisher refreshScreen, Action<string> onFailure,
        Func<Task<bool>> preCheck);

    void StopTriggers();

    void SetDiagnosticMode(bool active);
    void SetBreakpoints(List<Guid> breakpoints);
}
