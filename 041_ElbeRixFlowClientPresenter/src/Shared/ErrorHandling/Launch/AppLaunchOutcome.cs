/*
 * Successful launch outcomes, each a nested sealed record deriving from one abstract base, so
 * callers can match on the concrete type; each record carries the identifiers its kind of launch
 * yields.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

public abstract record AppLaunchOutcome
{
    public sealed record SequentialAppPrepared(
        ExecutionId ExecutionId,
        ApplicationPackageId PackageId
    ) : AppLaunchOutcome;

    public sealed record NavAppVerified(
        AppVersionReference AppRef,
        ApplicationPackageId PackageId) : AppLaunchOutcome;

    public sealed record InboxOpened(
        AppVersionReference InboxRef,
        ApplicationPackageId PackageId) : AppLaunchOutcome;
    
    /// <summary>
    /// Same as InboxOpened, plus the ExecutionId of the prepared task.
    /// </summary>
    public sealed record InboxTaskPrepared(
        AppVersionReference InboxRef,
        ApplicationPackageId PackageId,
        ExecutionId ExecutionId) : AppLaunchOutcome;

    /// <summary>
    /// Carries only an ExecutionId, with no package or version reference.
    /// </summary>
    public sealed record ScriptRun(ExecutionId ExecutionId) : AppLaunchOutcome;
}
