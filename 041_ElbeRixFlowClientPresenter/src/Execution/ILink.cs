namespace ElbeRix.Flow.Client.Presenter.Execution;

/// <summary>
/// A link the client was opened with; each kind of link is a record of its own.
/// </summary>
public interface ILink
{
}
