namespace ElbeRix.Flow.Client.Presenter.Execution;

/// <summary>
/// Marks that the workflow passed a transition between two steps.
/// </summary>
public class TransitionData
{
}
