/*
 * Holds either an AppLaunchOutcome on success or an IFailureConsequence on failure, through the
 * base Result type; the factories and implicit conversions let launch code return either directly.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

public record AppLaunchResult :
    Result<AppLaunchOutcome, IFailureConsequence>
{
    public AppLaunchResult(AppLaunchOutcome result) : base(result)
    {
    }

    public AppLaunchResult(IFailureConsequence failure) : base(failure)
    {
    }

    public static AppLaunchResult Success(AppLaunchOutcome outcome) => new(outcome);

    public static AppLaunchResult Failure(IFailureConsequence failure)
        => new AppLaunchResult(failure);

    public static implicit operator AppLaunchResult(
        AppLaunchOutcome success) => new(success);

    /// <summary>
    /// C# forbids user-defined conversions from an interface type, so each concrete consequence
    /// type gets its own operator; the cast sends it to the failure constructor.
    /// </summary>
    public static implicit operator AppLaunchResult(
        ErrorMessageConsequence failure) => new((IFailureConsequence)failure);

    public static implicit operator AppLaunchResult(
        UnhandledConsequence failure) => new((IFailureConsequence)failure);

    public static AppLaunchResult Unhandled(UnhandledErrorType type)
        => new((IFailureConsequence)new UnhandledConsequence(type));
}
