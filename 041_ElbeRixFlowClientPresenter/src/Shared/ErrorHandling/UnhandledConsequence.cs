/*
 * A failure consequence that carries only the unhandled error type.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

public record UnhandledConsequence(UnhandledErrorType Type) : IFailureConsequence;
