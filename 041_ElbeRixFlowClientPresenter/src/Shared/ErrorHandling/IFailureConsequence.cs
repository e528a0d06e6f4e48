namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;

/// <summary>
/// What a failed launch leads to; each consequence is a record of its own.
/// </summary>
public interface IFailureConsequence
{
}
